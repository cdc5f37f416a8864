// Stand-in for the ads service SDK (plain replacement so the project's code runs): Advertisement, ShowOptions, ShowResult.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>
    /// Readiness is the host's setting (HostReady); each show is recorded in Shows ("" for the default placement)
    /// and logged, and a show with options calls back with the host's result (HostResult).
    /// </summary>
    public static class Advertisement
    {
        public static string gameId { get; set; }
        public static bool HostReady = true;
        public static ShowResult HostResult = ShowResult.Finished;
        public static readonly List<string> Shows = new List<string>();

        public static bool IsReady(string placementId) { return HostReady; }

        public static void Show() { Show("", null); }

        public static void Show(string placementId, ShowOptions options)
        {
            Shows.Add(placementId ?? "");
            Debug.Log("Advertisement.Show(), placementId:" + placementId);
            if (options != null && options.resultCallback != null) options.resultCallback(HostResult);
        }
    }
}
