// Stand-in for the 2D Toolkit (tk2d) plug-in of Unity: sprites, text meshes, sprite animators and the UI pieces,
// with only the members the game's scripts call. Nothing is drawn; text, sprite names, colours and animator
// state are kept so they can be read back.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

/// <summary>A sprite collection: the names of its sprites (none listed: every name is taken as present).</summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
	public string[] spriteNames = new string[ 0 ];
	internal bool Has( string szName ) { return spriteNames.Length == 0 || Array.IndexOf( spriteNames, szName ) >= 0; }
	internal int IdOf( string szName ) { return spriteNames.Length == 0 ? Math.Abs( szName.GetHashCode() % 10000 ) : Array.IndexOf( spriteNames, szName ); }
}

public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public string sprite = "";
	public Color color = Color.white;
	public bool FlipX, FlipY;
	public Vector3 scale = Vector3.one;

	public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = sprite }; } }
	public int GetSpriteIdByName( string szName ) { return Collection == null ? Math.Abs( szName.GetHashCode() % 10000 ) : Collection.IdOf( szName ); }
	public bool SetSprite( string szName ) { return SetSprite( Collection, szName ); }
	public bool SetSprite( tk2dSpriteCollectionData coll, string szName )
	{
		if ( coll != null && !coll.Has( szName ) ) return false;
		Collection = coll;
		sprite = szName;
		return true;
	}
	// A sprite id is not kept: nothing reads it back.
	public void SetSprite( int nSpriteId ) { }
	public void SetSprite( tk2dSpriteCollectionData coll, int nSpriteId )
	{
		Collection = coll;
		if ( coll != null && nSpriteId >= 0 && nSpriteId < coll.spriteNames.Length ) sprite = coll.spriteNames[ nSpriteId ];
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white, color2 = Color.white;
	public int textureGradient;
	public Vector3 scale = Vector3.one;
	public void Commit() { }
}

public class tk2dSpriteAnimationClip
{
	public string name;
	public string[] frames;
	public float fps = 30f;
	public bool loop;
}

/// <summary>Plays frame clips over simulated time: Play sets the sprite to the clip's last frame; Playing goes false at its end.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	public List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();
	[NonSerialized] tk2dSpriteAnimationClip current;
	[NonSerialized] float fEnd;

	public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }
	public tk2dSpriteDefinition CurrentSprite { get { return Sprite.CurrentSprite; } }
	public bool Playing { get { return current != null && ( current.loop || Time.time < fEnd ); } }
	public bool IsPlaying( string szClip ) { return Playing && current.name == szClip; }
	public void Play( string szClip )
	{
		current = clips.Find( c => c.name == szClip );
		if ( current == null ) return;
		fEnd = Time.time + current.frames.Length / current.fps;
		Sprite.SetSprite( null, current.frames[ current.frames.Length - 1 ] );
	}
	public void Play() { if ( clips.Count > 0 ) Play( clips[ 0 ].name ); }
	public void Stop() { current = null; }

	/// <summary>Reader of a clip line: NAME frames=a,b,c [fps=N] [loop].</summary>
	public void ReadClip( string[] arArgs )
	{
		tk2dSpriteAnimationClip c = new tk2dSpriteAnimationClip { name = arArgs[ 0 ] };
		foreach ( string s in arArgs )
		{
			if ( s.StartsWith( "frames=" ) ) c.frames = s.Substring( 7 ).Split( ',' );
			if ( s.StartsWith( "fps=" ) ) c.fps = float.Parse( s.Substring( 4 ), System.Globalization.CultureInfo.InvariantCulture );
			if ( s == "loop" ) c.loop = true;
		}
		clips.Add( c );
	}
}

public class tk2dAnimationAdapter : MonoBehaviour
{
	public Color color = Color.white, textColor = Color.white;
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength, Value;
	public GameObject contentContainer;
	public float MeasureContentLength() { return 0f; }
}

/// <summary>A text field: a change of Text sends SendMessageOnTextChangeMethodName, with the field, to SendMessageTarget.</summary>
public class tk2dUITextInput : MonoBehaviour
{
	public GameObject SendMessageTarget;
	public string SendMessageOnTextChangeMethodName = "", emptyDisplayText = "";
	public tk2dTextMesh emptyDisplayLabel, inputLabel;
	string szText = "";
	public string Text
	{
		get { return szText; }
		set
		{
			if ( szText == value ) return;
			szText = value;
			if ( inputLabel != null ) inputLabel.text = value;
			if ( SendMessageTarget != null && SendMessageOnTextChangeMethodName != "" )
				SendMessageTarget.SendMessage( SendMessageOnTextChangeMethodName, this, SendMessageOptions.RequireReceiver );
		}
	}
}
