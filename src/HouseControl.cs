using UnityEngine;

/// <summary>
/// A house's looks: one of five styles each for its walls, roof, door/windows and extras, shown by
/// turning on that style's part among the house's children, and the windows' colour. A part made
/// transparent lets what is behind it show, as the bank's restyle previews do.
/// </summary>
public class HouseControl : MonoBehaviour
{
	// Style ids 0-4, kept as ints in the saves and cast; extras may be -1, none.
	public enum houseStyles {};

	private const float			TRANSPARENTALPHA = 0.3f;

	// Five parts each, by style.
	public GameObject[]			walls;
	public GameObject[]			roofs;
	public GameObject[]			windows;
	public GameObject[]			extras;
	public Color[]				windowColors;
	public GameObject			forSaleSign;

	public houseStyles			wallStyle;
	public houseStyles			roofStyle;
	public houseStyles			windowStyle;
	public int					windowColor;
	public houseStyles			extrasStyle;

	public void initHouseStyle(houseStyles wall, houseStyles roof, houseStyles window, int color, int extra)
	{
		wallStyle = wall;
		roofStyle = roof;
		windowStyle = window;
		windowColor = color;
		extrasStyle = (houseStyles)extra;

		showStyle(walls, wallStyle);
		showStyle(roofs, roofStyle);
		showStyle(windows, windowStyle);
		showStyle(extras, extrasStyle);

		Renderer[] rs = windows[(int)windowStyle].GetComponentsInChildren<Renderer>(true);
		for(int i=0;i<rs.Length;i++)
		{
			rs[i].material.color = windowColors[windowColor];
		}
	}

	public void setWallTransparent()
	{
		setTransparent(walls, wallStyle);
	}

	public void setRoofTransparent()
	{
		setTransparent(roofs, roofStyle);
	}

	public void setWindowsTransparent()
	{
		setTransparent(windows, windowStyle);
	}

	public void setExtrasTransparent()
	{
		setTransparent(extras, extrasStyle);
	}

	private void showStyle(GameObject[] parts, houseStyles style)
	{
		for(int i=0;i<parts.Length;i++)
		{
			parts[i].SetActive(i == (int)style);
		}
	}

	private void setTransparent(GameObject[] parts, houseStyles style)
	{
		if((int)style < 0)
		{
			return;
		}
		Renderer[] rs = parts[(int)style].GetComponentsInChildren<Renderer>();
		for(int i=0;i<rs.Length;i++)
		{
			Material[] ms = rs[i].materials;
			for(int j=0;j<ms.Length;j++)
			{
				Color c = ms[j].color;
				c.a = TRANSPARENTALPHA;
				ms[j].color = c;
			}
		}
	}
}
