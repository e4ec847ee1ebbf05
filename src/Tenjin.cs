using System.Collections.Generic;
using UnityEngine;
using PresageLib;

/// <summary>
/// Entry point for Tenjin's Unity SDK. Provides methods to record events, user
/// actions within the app which are relevant and useful to the app's
/// developer/marketer.
/// </summary>
public static class Tenjin
{
  private static readonly Dictionary<string, BaseTenjin> _instances = new Dictionary<string, BaseTenjin>();

  public delegate void DeferredDeeplinkDelegate(Dictionary<string, string> deferredLinkData);

  public static BaseTenjin getInstance(string apiKey) {
    if (_instances.ContainsKey(apiKey)) {
      return _instances[apiKey];
    } else {
      // Each distinct key creates one hidden component the first time and hands back that same
      // instance afterwards.
      _instances.Add(apiKey, createTenjin(apiKey));
      return _instances[apiKey];
    }
  }

  /// <summary>
  /// Use this to enable the SDK to start recording user actions.
  /// </summary>
  /// <returns>Instance of TenjinSDK</returns>
  /// <param name="apiKey">API key generated in Tenjin UI</param>
  /// <param name="sharedSecret">Shared secret passed to the SDK</param>
  public static BaseTenjin getInstance(string apiKey, string sharedSecret) {
    // Instances made with a shared secret are cached under "apiKey.sharedSecret", apart from
    // instances made with only the key.
    string keySecret = apiKey + "." + sharedSecret;
    if (_instances.ContainsKey(keySecret)) {
      return _instances[keySecret];
    } else {
      _instances.Add(keySecret, createTenjin(apiKey, sharedSecret));
      return _instances[keySecret];
    }
  }

  private static BaseTenjin createTenjin(string apiKey, string sharedSecret = null) {
    var go = new GameObject("Tenjin");
    // The host object is hidden, never saved, and kept across scene loads, so the instance
    // outlives the scene that asked for it.
    go.hideFlags = HideFlags.HideAndDontSave;

    Object.DontDestroyOnLoad(go);

    var tenjin = go.AddComponent<AndroidTenjin>();
    // A null secret selects the key-only Init overload.
    if (sharedSecret != null) {
      tenjin.Init(apiKey, sharedSecret);
    }
    else {
      tenjin.Init(apiKey);
    }

    return tenjin;
  }
}
