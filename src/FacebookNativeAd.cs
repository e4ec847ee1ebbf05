/*
 * Subclass of AbstractNativeAd that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookNativeAd : AbstractNativeAd
{
}
