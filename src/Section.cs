/*
 * Section component that prepares, starts and judges its target groups and an optional boss. Setup
 * must run first: it caches the TargetsGroup children, inactive ones included, that Warmup,
 * Activate and IsEnded iterate, and it finds the Boss. Activate then starts every MovingPlatforme
 * below it and every group. With a Boss, the section ends on the boss's defeat alone, and End
 * kills it.
 */
using UnityEngine;

public class Section : MonoBehaviour
{
    [SerializeField]
    public float durationMax = -1f;

    [SerializeField]
    public int ballCount;

    [SerializeField]
    public bool winOnTimeout;

    [SerializeField]
    public bool autoFire;

    [SerializeField]
    public float addPostDelay;

    public Boss Boss { get; private set; }

    private TargetsGroup[] targetsGroup;

    private void Awake()
    {
        Boss = null;
    }

    public void Setup(CoreDef coreDef)
    {
        targetsGroup = GetComponentsInChildren<TargetsGroup>(true);

        foreach (var group in targetsGroup)
        {
            group.Setup(coreDef);
        }

        // Without the includeInactive flag, this only finds a Boss on an active object, unlike the
        // group search above.
        Boss = GetComponentInChildren<Boss>();
        if (Boss != null)
        {
            Boss.Setup();
        }
    }

    public void Warmup()
    {
        foreach (var group in targetsGroup)
            group.Warmup();
    }

    public void Activate()
    {
        var platforms = GetComponentsInChildren<MovingPlatforme>(true);

        foreach (var platform in platforms)
        {
            platform.Activate();
        }

        foreach (var group in targetsGroup)
        {
            group.Activate();
        }
    }

    public bool IsEnded()
    {
        if (Boss != null)
            return Boss.IsDefeated();

        // With no groups and no boss, the loop is skipped and the section counts as ended at once.
        foreach (var group in targetsGroup)
        {
            if (!group.IsEnded())
                return false;
        }
        return true;
    }

    public void End()
    {
        if (Boss != null)
            Boss.Kill();
    }

    [ContextMenu("TEST")]
    public void Test()
    {
        // Test hook that hands this section to the first CoreController found in the scene; it
        // does nothing when there is none.
        var core = GameObject.FindObjectOfType<CoreController>();
        if (core != null)
            core.TestSection(this);
    }
}
