// What the host's `screen` command prints: each shown panel and the active texts under it.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Screens
    {
        static bool IsPanel(GameObject g) { return g.GetComponent<FUGUIBasePanel>() != null || g.GetComponent<FGUIBasePanel>() != null || g.GetComponent<BasePanel>() != null; }

        public static string Describe()
        {
            var sb = new StringBuilder();
            foreach (GameObject panel in EngineHost.AllObjects().Where(g => g.activeInHierarchy && IsPanel(g)))
            {
                sb.AppendLine("[" + panel.name + "]");
                foreach (Text t in panel.GetComponentsInChildren<Text>())
                {
                    Transform owner = t.transform;
                    while (owner != panel.transform && !IsPanel(owner.gameObject)) owner = owner.parent;
                    if (owner == panel.transform && t.enabled && !string.IsNullOrEmpty(t.text)) sb.AppendLine("  " + t.gameObject.name + ": " + t.text.Replace("\n", " / "));
                }
            }
            return sb.ToString();
        }
    }
}
