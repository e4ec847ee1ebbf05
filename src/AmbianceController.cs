/*
 * Owns runtime copies of the scene's materials and recolours them to match the current ambiance.
 * AwakeInstance clones each reference material once, so the Ambiance components can share the
 * copies through sharedMaterial and one colour change reaches every renderer without touching the
 * assets. Each level start picks a random ambiance from the active pool, and big-boss sections
 * swap to its boss variant. The Force methods store skin overrides that SetAmbiance and
 * ApplyCanonSkin check on every apply, and each apply also replaces the spawned prefabs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;

public class AmbianceController : UniqueInstance<AmbianceController>
{
	[SerializeField] Light dirLight;
    
    //balls
    [SerializeField] Material ballMatRef;
    public Material BallMat{get;private set;}
    [SerializeField] Material extraBallMatRef;
    public Material ExtraBallMat{get;private set;}

    //canon
    [SerializeField] Material canonMatRef;
    public Material CanonMat{get;private set;}
    
    //target
    [SerializeField] Material targetMatRef;
    /// <summary>
    /// Number of height bands; each band gets its own material so targets can be coloured by band.
    /// </summary>
    [SerializeField] int targetsMatCount;
    [SerializeField] float targetsMatMinY;
    [SerializeField] float targetsMatMaxY;
    public Material[] TargetsMat{get;private set;}
    [SerializeField] Material glassTargetMatRef;
    public Material GlassTargetsMat{get;private set;}

    //ground
    [SerializeField] Material groundMatRef;
    public Material GroundMat{get;private set;}

    //walls
    [SerializeField] Material wallMatRef;
    public Material WallMat{get;private set;}

    //sky
    [SerializeField] Material skyMatRef;
    public Material SkyMat{get;private set;}

    //horizon
    [SerializeField] Material horizonMatRef;
    public Material HorizonMat{get;private set;}

    //special
    [Serializable]
    public class SpecialMatDef
    {
        public string id;
        public Material materialRef;
    }
    [SerializeField] Material specialMatRef;
    [SerializeField] List<SpecialMatDef> specialsMatRef;
    /// <summary>
    /// Keyed by SpecialMatDef.id; filled in AwakeInstance and null before that.
    /// </summary>
    public Dictionary<string,Material> SpecialMats{get;private set;}

    [SerializeField] AppController app;

    //spawn cont
    [SerializeField][Space] Transform spawnCont;

    /// <summary>
    /// Read by OnSectionStarted and ForceTargetSkin, so a level must have started before either is
    /// used.
    /// </summary>
    public AmbianceDef LastAmbiance{get;private set;}
    public AmbianceDef forcedAmbiance;

    [SerializeField] AmbianceSkinDef arSkin;

    public CanonSkinDef ForcedCanonSkin{get;private set;}
    public AmbianceSkinDef ForcedAmbianceSkin{get;private set;}
    public ForcedBallSkin ForcedBallSkin{get;private set;}
    public ForcedTargetSkin ForcedTargetSkin{get;private set;}

    public bool IsAr{get;private set;}

    /// <summary>
    /// Skins start cleared, so the first apply uses each ambiance's defaults.
    /// </summary>
    protected override void AwakeInstance()
    {
        ForcedCanonSkin = null;
        ForcedAmbianceSkin = null;
        ForcedBallSkin = null;
        ForcedTargetSkin = null;

        IsAr = false;

        // Clones, so runtime recolours never change the reference assets.
        BallMat = new Material(ballMatRef);
        ExtraBallMat = new Material(extraBallMatRef);
        CanonMat = new Material(canonMatRef);
        
        GlassTargetsMat = new Material(glassTargetMatRef);

        WallMat = new Material(wallMatRef);
        GenerateTargetMat();

        SkyMat = new Material(skyMatRef);
        // The skybox uses the clone, so SetAmbiance's sky colours show at once.
        RenderSettings.skybox = SkyMat;

        GroundMat = new Material(groundMatRef);
        HorizonMat = new Material(horizonMatRef);

        // Level starts roll a new ambiance; section starts matter only for big bosses.
        app.coreGame.onLevelStarted.AddListener(OnLevelChanged);
        app.coreGame.onSectionStarted.AddListener(OnSectionStarted);

        SpecialMats = new Dictionary<string, Material>();
        foreach(SpecialMatDef m in specialsMatRef)
        {
            Material mat = new Material(m.materialRef);
            mat.name = mat.name + "_" + m.id;
            // Indexer assignment means a repeated id replaces the earlier clone instead of
            // throwing.
            SpecialMats[m.id] = mat;
        }

        
    }

	// Use this for initialization
	void Start ()
    {
        
    }

    void GenerateTargetMat()
    {
        TargetsMat = new Material[targetsMatCount];

        for (int i = 0; i < targetsMatCount; i ++)
        {
            TargetsMat[i] = new Material(targetMatRef);
            // Each band is a separate clone so SetAmbiance can give each band its own gradient
            // colour.
            TargetsMat[i].name += "_" + i;
        }
    }


    public Material GetSpecialMat(string id)
    {
        // Returns null before AwakeInstance or for an unknown id; callers must check.
        if(SpecialMats == null) return null;
        if(!SpecialMats.ContainsKey(id)) return null;
        return SpecialMats[id];
    }

    public Material GetTargetMat(float y)
    {
        // Maps y linearly from min to max onto a band, clamped at both ends. Example: min 0, max
        // 10, count 5, y = 5 gives 0.5 * 4 = 2; y = -3 gives band 0 and y = 20 gives band 4. The
        // cast truncates, so y = 9.9 gives 3 and only y at or above max reaches the last band.
        int index = (int)(Mathf.Clamp01((y - targetsMatMinY)/(targetsMatMaxY - targetsMatMinY)) * (targetsMatCount-1));
        return TargetsMat[index];
    }

    public void OnLevelChanged()
    {
        UpdateAmbiance(app.GetPlayerLevel());
    }

    public void OnSectionStarted()
    {
        // Uses LastAmbiance, so this assumes a level's ambiance has already been applied.
        if(app.coreGame.IsBigBoss())
        {
            SetAmbiance(LastAmbiance.bossVariant);
        }
    }

    List<AmbianceDef> GetAmbiancesPool()
    {
        // Priority is the AR skin, then a forced ambiance skin, then the pool passed to
        // UpdateRandomAmbiancePool, which must be set before the first level starts.
        if(IsAr) return arSkin.ambiancesList;
        
        if(ForcedAmbianceSkin != null)
        {
            return ForcedAmbianceSkin.ambiancesList;
        }

        return randomAmbiancesPool;
    }

    public void UpdateAmbiance(int level)
    {
        List<AmbianceDef> pool = GetAmbiancesPool();

        // The int overload excludes the upper bound, so index runs from 0 to Count - 1; an empty
        // pool makes the lookup throw.
        int index = UnityEngine.Random.Range(0, pool.Count);

        AmbianceDef def = pool[index];
        SetAmbiance(def);
    }

    public void TryAmbiance(AmbianceDef ambianceDef)
    {
        // Passing null clears the stored value without reapplying anything.
        forcedAmbiance = ambianceDef;

        if(forcedAmbiance != null)
        {
            SetAmbiance(ambianceDef);
        }
    }

    // Update is called once per frame
    public void Update ()
    {
        
    }

    void SetAmbiance(AmbianceDef def)
    {
        // A forced canon skin takes precedence over the ambiance default.
        if(ForcedCanonSkin != null)
        {
            ApplyCanonSkin(ForcedCanonSkin);
        }
        else
        {
            ApplyCanonSkin(def.defaultCanonSkin);
        }

        for (int i = 0; i < targetsMatCount; i ++)
        {
            // pct runs from 0 to (count-1)/count, for example 0, 0.2, 0.4, 0.6 and 0.8 for 5
            // bands, so the end of the gradient is never sampled.
            float pct = (float)i/targetsMatCount;
            var gradient = ForcedTargetSkin == null ? def.targetsColorGradient : ForcedTargetSkin.colorGradient;
            
            TargetsMat[i].color = gradient.Evaluate(pct);

            if(ForcedTargetSkin != null)
            {
                TargetsMat[i].mainTexture = ForcedTargetSkin.texture;
                TargetsMat[i].SetTexture("_EmissionMap", ForcedTargetSkin.emissionTexture);
            }
            else
            {
                // Without a forced target skin the reference textures are restored, undoing any
                // earlier override.
                TargetsMat[i].mainTexture = targetMatRef.mainTexture;
                TargetsMat[i].SetTexture("_EmissionMap", targetMatRef.GetTexture("_EmissionMap"));
            }
        }
        
        GlassTargetsMat.color = def.glassTargetsColor;
        GroundMat.color = def.groundColor;
        WallMat.color = def.wallColor;
        HorizonMat.color = def.horizonColor;

		SkyMat.SetColor("_SkyColor1", def.skyColor1);
		SkyMat.SetColor("_SkyColor2", def.skyColor2);
		SkyMat.SetColor("_SkyColor3", def.skyColor3);

        dirLight.color = def.dirLightColor;
        RenderSettings.ambientLight = def.ambiantColor;

        foreach(SpecialColorDef sc in def.specialColors)
        {
            Material m = GetSpecialMat(sc.id);
            if(m != null)
            {
                m.color = sc.color;

                // Only shaders that expose _TintColor receive it.
                if(m.HasProperty("_TintColor"))
                {
                    m.SetColor("_TintColor", sc.color);
                }

                if(sc.texture != null)
                {
                    m.mainTexture = sc.texture;
                }
                else
                {
                    // When the ambiance gives no texture, the reference material's texture is
                    // restored so the previous ambiance's texture does not stay.
                    SpecialMatDef mDef = specialsMatRef.Find(d=>d.id == sc.id);
                    if(mDef != null)
                    {
                        m.mainTexture = mDef.materialRef.mainTexture;
                    }
                }

            }
            else
            {
                Debug.LogErrorFormat("Ambiance {0} is trying to set undefined special material {1}. Please check ambiance or define it in AmbianceController ",
                     def.name, sc.id);
            }
        }

        // Old prefabs are removed first; Destroy takes effect at the end of the frame, so they
        // briefly exist alongside the new spawns.
        Cleanup();

        foreach(Transform pref in def.prefabs)
        {
            // Each prefab is spawned at the origin under spawnCont and activated, so the next
            // Cleanup finds it.
            PoolsManager.InstantiatePrefab(pref, spawnCont, Vector3.zero, default(Quaternion), false).gameObject.SetActive(true);
        }

        // Recorded only after every material has been applied.
        LastAmbiance = def;
    }

    void ApplyCanonSkin(CanonSkinDef skinDef)
    {
        CanonMat.mainTexture = skinDef.canonTexture;
        CanonMat.color = skinDef.canonColor;

        // A forced ball skin overrides the canon skin's ball look; the ball texture also serves as
        // the emission map.
        BallMat.color = ForcedBallSkin == null ? skinDef.ballsColor : ForcedBallSkin.ballsColor;
        BallMat.mainTexture = ForcedBallSkin == null ? skinDef.ballsTexture : ForcedBallSkin.ballsTexture;
        BallMat.SetTexture("_EmissionMap", ForcedBallSkin == null ? skinDef.ballsTexture : ForcedBallSkin.ballsTexture);
    }

    public void ForceCanonSkin(CanonSkinDef skinDef)
    {
        ForcedCanonSkin = skinDef;
        ApplyCanonSkin(skinDef);
    }

    public void ForceAmbiancesSkin(AmbianceSkinDef skinDef)
    {
        ForcedAmbianceSkin = skinDef;
        // Rolls a new random ambiance from the pool that is now active.
        OnLevelChanged();
    }
    
    public void ForceBallSkin(ForcedBallSkin ballSkin)
    {
        ForcedBallSkin = ballSkin;
        // Reapplies with ForcedCanonSkin, so a canon skin must already be forced.
        ApplyCanonSkin(ForcedCanonSkin);
    }

    public void ForceTargetSkin(ForcedTargetSkin targetSkin)
    {
        ForcedTargetSkin = targetSkin;
        // Reapplies the whole last ambiance, which also respawns its prefabs.
        SetAmbiance(LastAmbiance);
    }

    List<AmbianceDef> randomAmbiancesPool;
    
    public void UpdateRandomAmbiancePool(List<AmbianceDef> ambiances)
    {
        randomAmbiancesPool = ambiances;
    }
    
    public void ForceRandomAmbiancePool()
    {
        ForcedAmbianceSkin = null;
        OnLevelChanged();
    }

    public void SetAr(bool ar)
    {
        IsAr = ar;
        // Switching AR changes the pool, so a new ambiance is rolled at once.
        OnLevelChanged();
    }

    public void Cleanup()
    {
        // Iterating a Transform visits only its direct children.
        foreach(Transform t in spawnCont)
        {
            Destroy(t.gameObject);
        }
    }
}
