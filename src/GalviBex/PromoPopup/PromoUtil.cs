/*
 * Keeps two promo settings in PlayerPrefs: a counter raised on each launch, and a switch that
 * reads as enabled until it is set to false.
 */
using UnityEngine;

namespace GalviBex.PromoPopup {
	public class PromoUtil {
		private const string PromoCountPlayerPrefsKey = "GalviBex.PromoCount";
		private const string PromoEnabledPrefsKey = "GalviBex.PromoEnabled";

		public static int PromoCount { get; private set; }

		public static bool PromoEnabled {
			get { return (PlayerPrefs.GetInt(PromoEnabledPrefsKey, 1) != 0); }
			set { PlayerPrefs.SetInt(PromoEnabledPrefsKey, value ? 1 : 0); }
		}

		/// <summary>
		/// Runs once per launch; on the first launch it reads 0 and stores 1.
		/// </summary>
		[RuntimeInitializeOnLoadMethod]
		private static void InitPromoCount() {
			PromoCount = PlayerPrefs.GetInt(PromoCountPlayerPrefsKey, 0);
			PromoCount++;
			PlayerPrefs.SetInt(PromoCountPlayerPrefsKey, PromoCount);
            PlayerPrefs.Save();
		}
        
	}
}
