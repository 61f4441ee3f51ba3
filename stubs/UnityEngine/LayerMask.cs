// Stand-in for Unity's LayerMask (UnityEngine): the members the game's scripts call; the layer names come from a table the host fills (SetLayerName).
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        int mask;

        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.mask = intVal; return m; }

        // The host's hook: names layer 0..31 (null or empty clears the name).
        public static void SetLayerName(int layer, string name)
        {
            if (layer < 0 || layer > 31) throw new System.ArgumentOutOfRangeException(nameof(layer));
            names[layer] = string.IsNullOrEmpty(name) ? null : name;
        }

        // -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < names.Length; i++)
                if (names[i] != null && names[i] == layerName) return i;
            return -1;
        }

        // Unknown names are skipped.
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            if (layerNames == null) return 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) m |= 1 << l;
            }
            return m;
        }
    }
}
