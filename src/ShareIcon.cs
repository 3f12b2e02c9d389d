/*
 * Picks the share icon sprite once, in Awake: iosShare on iPhone, androidShare everywhere else.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareIcon : MonoBehaviour 
{
	public Sprite androidShare;
	public Sprite iosShare;

	Image img;



	void Awake()
	{
		img = gameObject.GetComponent<Image>();

		img.sprite = Application.platform == RuntimePlatform.IPhonePlayer ? iosShare : androidShare;
	}
}
