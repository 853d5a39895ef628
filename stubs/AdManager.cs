// Stand-in for the ad service behind AdManager, not the service: shows no ad, writes that one
// would show, and reports a rewarded video as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public class AdManager
	{
		public static AdManager Instance { get; } = new AdManager();

		public void ShowVideoSkippableOrFull() => Console.WriteLine("ad: skippable video shows");

		public void ShowVideoRewarded(Action finished, Action skipped, Action failed)
		{
			Console.WriteLine("ad: rewarded video shows");
			finished();
		}
	}
}
