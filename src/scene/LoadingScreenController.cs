/*
 * Drives the loading screen. Awake lowers quality on weak devices, StartGame loads the Game scene
 * asynchronously, and Update eases the bar toward the real progress. A saved startLoading flag
 * marks a load in progress, so the next run lowers quality if the previous load never finished.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace scene
{
    public class LoadingScreenController : MonoBehaviour
    {
        private const float MAX_FAKE_PROGRESS = 0.99f;

        public ErrorController errorController;
        public GameObject lowMemoryWarning;

        public Text txtProgress;
        public Slider slider;

        private float _realProgress;

        void Awake()
        {
            // Quality drops to level 0 at 1024 MB or less without ETC2 support, or at 512 MB or
            // less. Only the latter case shows the warning; a 768 MB device without ETC2 is
            // lowered silently.
            if ((!SystemInfo.SupportsTextureFormat(TextureFormat.ETC2_RGBA8) && SystemInfo.systemMemorySize <= 1024) || // low memory
                SystemInfo.systemMemorySize <= 512) // extremely low memory
            {
                if (SystemInfo.systemMemorySize <= 512) lowMemoryWarning.SetActive(true);
                QualitySettings.SetQualityLevel(0);
            }

            slider.value = 0;
            txtProgress.text = slider.value.ToString("P0");
        }

        private void Update()
        {
            if (errorController.IsShowingError()) txtProgress.text = string.Empty;
            else
            {
                float cur = Mathf.Max(_realProgress, slider.value);
                // Closes 30 % of the remaining gap per second, capped at 0.99. For example, from
                // 0.5 with a 0.1 s frame the bar moves to 0.5 + 0.1 × 0.5 × 0.3 = 0.515.
                float next = Mathf.Min(MAX_FAKE_PROGRESS, cur + (Time.deltaTime * ((1 - cur) * 0.3f)));

                slider.value = next;
                txtProgress.text = next.ToString("P0");
            }
        }

        public void StartGame()
        {
            StartCoroutine(DoStart());
        }

        IEnumerator DoStart()
        {
            AsyncOperation asyncOp = Application.LoadLevelAsync("Game");

            if (PlayerPrefs.GetInt("startLoading") > 0)
            {
                QualitySettings.SetQualityLevel(0);
                Debug.Log("reduce quality because of a previous loading issue");
            }

            // Saved before waiting, so the flag survives a crash during loading. A normal quit
            // clears it.
            PlayerPrefs.SetInt("startLoading", 1);
            PlayerPrefs.Save();

            while (!asyncOp.isDone)
            {
                _realProgress = asyncOp.progress;
                yield return null;
            }

            // No errors loading? Can be completely removed
            PlayerPrefs.DeleteKey("startLoading");
            PlayerPrefs.Save();
        }

        private void OnApplicationQuit()
        {
            PlayerPrefs.DeleteKey("startLoading");
            PlayerPrefs.Save();
        }
    }

}
