// Plain stand-ins of the AdColony, Appodeal and Flurry SDKs: no ad is ever loaded, nothing is sent.
using System;

public static class AdColony
{
	public static void Configure(string appVersion, string appId, string[] zoneIds){}
	public static void ShowVideoAd(string zoneId){Console.WriteLine("[ad] AdColony video, zone " + zoneId);}
}

public static class Appodeal
{
	public static void initialize(string appKey){}
	/// <summary>
	/// Never true here, unlike the SDK.
	/// </summary>
	public static bool isLoaded(){return false;}
	public static void showBanner(){}
}

public class FlurryAgent
{
	public static readonly FlurryAgent Instance = new();
	public void onStartSession(string apiKey){}
	public void onEndSession(){}
}
