// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dClippedSprite)
// and their sprite collection, written from the game's calls. There is no art: a sprite keeps its values
// (colour, scale, sprite, sorting order, dimensions, clip rectangle) and draws nothing, and a collection
// accepts every sprite name it is asked for, giving it the next id.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[RequireComponent(typeof(MeshRenderer))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] tk2dSpriteCollectionData m_Collection;
	[SerializeField] int m_SpriteId;
	[SerializeField] Color m_Color = Color.white;
	[SerializeField] Vector3 m_Scale = Vector3.one;

	/// <summary>The sprite collection; a sprite that was given none uses the shared stand-in collection.</summary>
	public tk2dSpriteCollectionData Collection
	{
		get { return m_Collection ?? (m_Collection = tk2dSpriteCollectionData.Default); }
		set { m_Collection = value; }
	}

	public int spriteId
	{
		get { return m_SpriteId; }
		set { m_SpriteId = value; }
	}

	public tk2dSpriteDefinition CurrentSprite { get { return Collection.Definition(m_SpriteId); } }

	public Color color
	{
		get { return m_Color; }
		set { m_Color = value; }
	}

	public Vector3 scale
	{
		get { return m_Scale; }
		set { m_Scale = value; }
	}

	/// <summary>Horizontal flip, kept as the sign of scale.x as 2D Toolkit does.</summary>
	public bool FlipX
	{
		get { return m_Scale.x < 0f; }
		set { m_Scale.x = value ? -Mathf.Abs(m_Scale.x) : Mathf.Abs(m_Scale.x); }
	}

	public bool FlipY
	{
		get { return m_Scale.y < 0f; }
		set { m_Scale.y = value ? -Mathf.Abs(m_Scale.y) : Mathf.Abs(m_Scale.y); }
	}

	/// <summary>The mesh renderer's sorting order.</summary>
	public int SortingOrder
	{
		get { return GetComponent<Renderer>().sortingOrder; }
		set { GetComponent<Renderer>().sortingOrder = value; }
	}

	public void SetSprite(int newSpriteId)
	{
		m_SpriteId = newSpriteId;
	}

	public bool SetSprite(string spriteName)
	{
		m_SpriteId = Collection.GetSpriteIdByName(spriteName);
		return true;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 m_Dimensions = new Vector2(50f, 50f);

	/// <summary>Size in pixels.</summary>
	public Vector2 dimensions
	{
		get { return m_Dimensions; }
		set { m_Dimensions = value; }
	}
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] Rect m_ClipRect = new Rect(0f, 0f, 1f, 1f);

	/// <summary>The visible part of the sprite, in 0..1 sprite space.</summary>
	public Rect ClipRect
	{
		get { return m_ClipRect; }
		set { m_ClipRect = value; }
	}
}

[Serializable]
public class tk2dSpriteDefinition
{
	public string name;
}

/// <summary>A sprite collection (in 2D Toolkit a component on a prefab; here a plain asset object). Without art it
/// accepts every name: an unknown name gets the next id.</summary>
public class tk2dSpriteCollectionData : Object
{
	static tk2dSpriteCollectionData s_Default;

	public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

	/// <summary>The collection of the sprites that were given none.</summary>
	public static tk2dSpriteCollectionData Default
	{
		get { return s_Default ?? (s_Default = new tk2dSpriteCollectionData { name = "StandInSpriteCollection" }); }
	}

	public int GetSpriteIdByName(string spriteName)
	{
		for (int i = 0; i < spriteDefinitions.Count; i++)
			if (spriteDefinitions[i].name == spriteName) return i;
		spriteDefinitions.Add(new tk2dSpriteDefinition { name = spriteName });
		return spriteDefinitions.Count - 1;
	}

	internal tk2dSpriteDefinition Definition(int id)
	{
		if (id < 0) id = 0;
		while (spriteDefinitions.Count <= id) spriteDefinitions.Add(new tk2dSpriteDefinition { name = "sprite" + spriteDefinitions.Count });
		return spriteDefinitions[id];
	}
}
