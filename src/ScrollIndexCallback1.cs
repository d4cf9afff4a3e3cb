/*
 * Cell script for the scroll list. ScrollCellIndex renames its GameObject after the given index,
 * and Rainbow maps a 0..1 value onto a colour around the hue wheel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollIndexCallback1 : MonoBehaviour
{
	public Image image;
	public Text text;

	void ScrollCellIndex(int idx)
	{
		var str = "Cell " + idx.ToString();

		name = str;
	}

	public static Color Rainbow(float progress)
	{
		progress = Mathf.Clamp01(progress);
		float r = 0f;
		float g = 0f;
		float b = 0f;
		// Progress is split into six hue segments: i picks the segment, f is the position inside
		// it and q is its complement. For example, 0.25 gives i 1 and f 0.5, so the colour is
		// (0.5, 1, 0). A progress of 1 wraps through i % 6 back to red.
		int i = (int)(progress * 6);
		float f = progress * 6.0f - i;
		float q = 1.0f - f;
		switch (i % 6)
		{
			case 0:
				r = 1;
				g = f;
				b = 0;
				break;
			case 1:
				r = q;
				g = 1;
				b = 0;
				break;
			case 2:
				r = 0;
				g = 1;
				b = f;
				break;
			case 3:
				r = 0;
				g = q;
				b = 1;
				break;
			case 4:
				r = f;
				g = 0;
				b = 1;
				break;
			case 5:
				r = 1;
				g = 0;
				b = q;
				break;
		}
		return new Color(r, g, b);
	}
}
