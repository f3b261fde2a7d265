// Stand-in for TextMesh Pro's UI text (TMPro.TMP_Text, TextMeshProUGUI): a text holder; nothing is
// drawn. It is a Graphic, so its colour and DOTween's Graphic.DOFade work as on other UI graphics.
using UnityEngine.UI;

namespace TMPro {
	public class TMP_Text : MaskableGraphic {
		public string text = "";
	}
	public class TextMeshProUGUI : TMP_Text { }
}
