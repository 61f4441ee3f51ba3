// What the host's `screen` command prints: each shown panel (and each canvas with texts outside its panels), the active
// texts under it and the values of its sliders and toggles (and, for the settings panel, the quality level); last, the
// music track and the volume it is heard at (the music source's volume times the main volume), or that it is stopped
// (none with no track loaded). A news button, which shows its news as an image, is listed by the news title and the
// image's size once its image is shown.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Screens
    {
        // A canvas counts too, for the texts on it outside any panel (the in-game messages, score pop-ups and hints).
        static bool IsPanel(GameObject g) { return g.GetComponent<FUGUIBasePanel>() != null || g.GetComponent<FGUIBasePanel>() != null || g.GetComponent<BasePanel>() != null || g.GetComponent<Canvas>() != null; }

        /// <summary>Whether c is shown as part of panel (active, and not inside a panel nested in it).</summary>
        static bool Under(Component c, GameObject panel)
        {
            if (!c.gameObject.activeInHierarchy) return false;
            Transform owner = c.transform;
            while (owner != panel.transform && !IsPanel(owner.gameObject)) owner = owner.parent;
            return owner == panel.transform;
        }

        public static string Describe()
        {
            var sb = new StringBuilder();
            foreach (GameObject panel in EngineHost.AllObjects().Where(g => g.activeInHierarchy && IsPanel(g)))
            {
                int start = sb.Length;
                foreach (Text t in panel.GetComponentsInChildren<Text>())
                    if (Under(t, panel) && t.enabled && !string.IsNullOrEmpty(t.text)) sb.AppendLine("  " + t.gameObject.name + ": " + t.text.Replace("\n", " / "));
                foreach (FGUINewsButton n in panel.GetComponentsInChildren<FGUINewsButton>())
                    if (Under(n, panel) && n.actualnews != null)
                        sb.AppendLine("  NewsItem: " + n.actualnews.title + (n.image.gameObject.activeSelf && n.image.texture != null ? ", image " + n.image.texture.width + "x" + n.image.texture.height : ""));
                foreach (Slider s in panel.GetComponentsInChildren<Slider>())
                    if (Under(s, panel)) sb.AppendLine("  " + s.name + " = " + s.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
                foreach (Toggle t in panel.GetComponentsInChildren<Toggle>())
                    if (Under(t, panel)) sb.AppendLine("  " + t.name + " = " + (t.isOn ? "on" : "off"));
                if (panel.GetComponent<SettingsPanel>() != null) sb.AppendLine("  quality level = " + QualitySettings.names[QualitySettings.GetQualityLevel()]);
                if (sb.Length > start || panel.GetComponent<Canvas>() == null) sb.Insert(start, "[" + panel.name + "]" + System.Environment.NewLine);
            }
            AudioSource music = FMusicController.instance != null ? FMusicController.instance.audio_source : null;
            if (music != null)
                sb.AppendLine("Music: " + (music.clip == null ? "none" : music.clip.name + (music.isPlaying ? ", volume " + (music.volume * AudioListener.volume).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) : ", stopped")));
            return sb.ToString();
        }
    }
}
