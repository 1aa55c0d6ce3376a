using UnityEngine;
using UnityEngine.UI;

public class buttonColor : MonoBehaviour {


	public Color col;
	public Color col2;
	// Use this for initialization
	void Start () {
		changeColor(col);
	}
	
	// Update is called once per frame
	void Update () {
		col2=col;
	}

	/// <summary>
	/// Sets the highlight colour on every child Button, Toggle and Slider, including inactive ones.
	/// Buttons tagged "color" keep their own.
	/// </summary>
	public void changeColor(Color c){
		foreach(object o in GetComponentsInChildren(typeof(Button),true)){
			Button but=(Button)o;
			ColorBlock i=but.colors;
			if(but.tag!="color")
				i.highlightedColor=c;
			// ColorBlock is a struct, so the edited copy must be assigned back.
			but.colors=i;
		}

		foreach(object o in GetComponentsInChildren(typeof(Toggle),true)){
			Toggle but=(Toggle)o;
			ColorBlock i=but.colors;
			i.highlightedColor=c;
			but.colors=i;
		}

		foreach(object o in GetComponentsInChildren(typeof(Slider),true)){
			Slider but=(Slider)o;
			ColorBlock i=but.colors;
			i.highlightedColor=c;
			but.colors=i;
		}
	}
}
