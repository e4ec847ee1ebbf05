// Stand-in for the ad networks' native ad base: a plain component (the game's subclasses add nothing).
using UnityEngine;

public class AbstractNativeAd : MonoBehaviour { }
