/*
 * Sets one highlight color on every child Button, Toggle and Slider, including inactive ones, and
 * applies col at Start. Buttons tagged "color" keep their own highlight.
 */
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
		// col2 is overwritten with col every frame.
		col2=col;
	}

	public void changeColor(Color c){
		foreach(object o in GetComponentsInChildren(typeof(Button),true)){
			Button but=(Button)o;
			// ColorBlock is a struct, so it is changed as a copy and then assigned back.
			ColorBlock colors=but.colors;
			if(but.tag!="color")
				colors.highlightedColor=c;
			but.colors=colors;
		}

		foreach(object o in GetComponentsInChildren(typeof(Toggle),true)){
			Toggle toggle=(Toggle)o;
			ColorBlock colors=toggle.colors;
			colors.highlightedColor=c;
			toggle.colors=colors;
		}

		foreach(object o in GetComponentsInChildren(typeof(Slider),true)){
			Slider slider=(Slider)o;
			ColorBlock colors=slider.colors;
			colors.highlightedColor=c;
			slider.colors=colors;
		}
	}
}
