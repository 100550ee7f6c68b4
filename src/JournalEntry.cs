/*
 * Fills a journal popup's title and body text meshes; after each body update, the scroll length is
 * set to the measured text plus 3.
 */
using UnityEngine;

public class JournalEntry : MonoBehaviour {
	
	public tk2dTextMesh Title;
	public tk2dTextMesh Entry;
	public tk2dUIScrollableArea Scroll;
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void UpdateTitle(string text){
		Title.text = text;
		Title.Commit ();
	}
	public void UpdateEntry(string text){
		Entry.text = text;
		Entry.Commit ();
		Scroll.ContentLength = Scroll.MeasureContentLength() + 3;
	}
}
