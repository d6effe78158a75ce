using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The confirmation dialog. MainMenu sets the flags that say what accepting it does and the
/// question in its title.
/// </summary>
public class MenuOption : MonoBehaviour
{
	public bool isExiter;
	public bool isLoader;
	public bool closesOptions;
	public Text titleText;

	public void SetTitleText(string text)
	{
		titleText.text = text;
	}
}
