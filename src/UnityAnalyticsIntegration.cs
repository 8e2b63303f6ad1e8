/*
 * Starts the Unity Analytics SDK with a project ID when this component's scene starts.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;


public class UnityAnalyticsIntegration : MonoBehaviour
{
	void Start()
	{
		UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_PROJECT_ID");
	}
}
