// Stand-in for the FxPro post-processing component: keeps its quality, depth-of-field switch and parameters; renders
// nothing.
using UnityEngine;

namespace FxProNS
{
	public enum EffectsQuality { Fastest, Normal, High }

	[System.Serializable]
	public class DepthOfFieldParams
	{
		public bool AutoFocus = true;
		public float FocalLengthMultiplier = 1f;
		public float FocalDistMultiplier = 1f;
	}
}

public class FxPro : MonoBehaviour
{
	public FxProNS.EffectsQuality Quality = FxProNS.EffectsQuality.Normal;
	public bool DOFEnabled;
	public FxProNS.DepthOfFieldParams DOFParams = new FxProNS.DepthOfFieldParams();
}
