/*
 * Shows a Unity Ads interstitial for the placement held in placementId.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdScript : MonoBehaviour
{
    // Funcion mostrar anuncio intersticial
    public void showInterstitialAd() {
        Advertisement.Show(placementId);
    }

    public string placementId = "Interstitial_Android";
}
