using UnityEngine;
using UnityEngine.UI;

public class GuiWindow : MonoBehaviour {

	public string 		TitleText;
	public Text 		TitleLabel;

	public GameObject 	CloseButton;

	public Transform 	ContentHolder;

	public Scrollbar	scrollbar;
	public bool ShowCloseButton = true;


	// Use this for initialization
	void Start () {
		// Applies the inspector title and close-button choice once at start.
		CloseButton.SetActive(ShowCloseButton);
		TitleLabel.text = TitleText;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
