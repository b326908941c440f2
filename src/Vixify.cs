/*
 * Turns each sprite frame into a mesh of side walls extruded Depth units along z, with one child
 * object per sprite name. For every texel with alpha above 200, it adds a quad on each side that
 * borders the rect edge or a different, transparent-enough texel, coloured by vertex colour or
 * mapped onto TopSprites[0]. Start builds a frame for every animator sprite and leaves them
 * inactive, and SwitchSprite shows the one matching the displayed sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class Vixify : MonoBehaviour {
	
	/// <summary>
	/// Working buffers rebuilt for each sprite; vcount is the vertex count so far, which is the
	/// first index of the next quad.
	/// </summary>
	List<Vector3> vertices;
	List<int> triangles;
	List<Vector3> normals;
	List<Color32> vcolors;
	List<Vector2> uvs;
	int vcount;
	public float Depth = 1;
	SpriteRenderer spr;
	SimpleSpriteAnimator sprAnim;
	string currentSprite;
	public GameObject VixObject;
	Dictionary<string, Sprite> allSprites;
	Dictionary<string, GameObject> depthFrames;

	public bool UseTopTexture;
	public Sprite[] TopSprites;

	void Start () {
		// Without a top sprite the sides take the sprite's own colours.
		UseTopTexture = UseTopTexture && TopSprites.Length > 0;
		spr = GetComponent<SpriteRenderer>();
		sprAnim = GetComponent<SimpleSpriteAnimator>();
		depthFrames = new Dictionary<string, GameObject>();
		allSprites = new Dictionary<string, Sprite>();
		if( sprAnim != null ) {
			foreach( Sprite[] sprites in sprAnim.animations.Values ) {
				foreach( Sprite s in sprites ) {
					if( !allSprites.ContainsKey( s.name ) ) {
						allSprites.Add( s.name, s );
					}
				}
			}
		} else {
			allSprites.Add( spr.sprite.name, spr.sprite );
		}
		// Building each frame swaps spr.sprite, so the shown sprite is put back afterwards.
		Sprite shown = spr.sprite;
		foreach( string name in allSprites.Keys ) {
			VixifySprite( name );
		}
		spr.sprite = shown;
		SwitchSprite( shown.name );
	}

	void VixifySprite( string spriteName ) {
		vertices = new List<Vector3>();
		triangles = new List<int>();
		normals = new List<Vector3>();
		vcolors = new List<Color32>();
		uvs = new List<Vector2>();
		vcount = 0;
		Sprite sprite = allSprites[spriteName];
		// Assigning a parent keeps world scale, so the prefab's own local scale is saved and
		// restored.
		VixObject = Instantiate( (GameObject)Resources.Load( "VixObject" + (UseTopTexture ? "Texture" : "") ) );
		Vector3 vs = VixObject.transform.localScale;
		VixObject.transform.parent = transform;
		VixObject.transform.localPosition = Vector3.zero;
		VixObject.transform.localScale = vs;
		VixObject.transform.localRotation = Quaternion.identity;
		// Dictionary.Add throws on a repeated name, which Start's de-duplication avoids.
		depthFrames.Add( spriteName, VixObject );

		if( UseTopTexture ) {
			if( TopSprites.Length > 0 ) {
				MeshRenderer mr = VixObject.GetComponent<MeshRenderer>();
				mr.material.mainTexture = TopSprites[0].texture;
			}
		}
		MeshFilter mf = VixObject.GetComponent<MeshFilter>();
		Mesh mesh = new Mesh();
		mf.mesh = mesh;

		Texture2D texture = sprite.texture;
		Rect textureRect = sprite.textureRect;
		spr.sprite = sprite; // this seems to be needed to refresh the bounds after changing sprite
		Bounds bounds = spr.bounds;
		
		Vector2 pos = transform.position - bounds.min;
		Vector2 sizes = bounds.size;
		float xoffset = pos.x / sizes.x;
		float yoffset = pos.y / sizes.y;
		int rowWidthInTexels = texture.width;
		int width = Mathf.RoundToInt( textureRect.width );
		int height = Mathf.RoundToInt( textureRect.height );
		
		xoffset *= width;
		yoffset *= height;

		// Vertices are measured in texels from the sprite pivot: with pivot (16, 0), texel column
		// x = 0 starts at x = -16.
		xoffset = sprite.pivot.x;
		yoffset = sprite.pivot.y;

		// GetPixels32 lists the whole texture row by row from the bottom, so a rect at (32, 64) in
		// a 256-wide texture puts texel (2, 1) at (64 + 1) * 256 + 34 = 16674. The texture must be
		// readable.
		Color32[] colors = texture.GetPixels32();
		int basis;
		for( int y = 0; y < height; ++y ) {
			for( int x = 0; x < width; ++x ) {
				basis = ((int)textureRect.y + y) * rowWidthInTexels + ((int)textureRect.x + x);
				// A side is built at the rect's edge, or where the neighbour has alpha below 200
				// and a different colour. The edge test comes first, so no texel beside the rect
				// is read there.
				if( colors[basis].a > 200 ) {
					//LeftEdge
					if( x == 0 || (colors[basis-1].a < 200 && !colors[basis-1].Equals(colors[basis])) ) {
						vertices.Add( new Vector3( x - xoffset, y - yoffset, 0 ) );
						vertices.Add( new Vector3( x - xoffset, y - yoffset, Depth ) );
						vertices.Add( new Vector3( x - xoffset, y + 1 - yoffset, 0 ) );
						vertices.Add( new Vector3( x - xoffset, y + 1 - yoffset, Depth ) );
						if( UseTopTexture ) {
							Rect sourceUV = TopSprites[0].textureRect;
							float w = TopSprites[0].texture.width;
							float h = TopSprites[0].texture.height;
							// Left and right walls map the texel's y fraction across the top
							// sprite's width and its full height across Depth: with height 32, y =
							// 8 starts a quarter of the way across.
							uvs.Add( new Vector2( (sourceUV.xMin + sourceUV.width * ((float)y / height)) / w, sourceUV.yMin / h ) );
							uvs.Add( new Vector2( (sourceUV.xMin + sourceUV.width * ((float)y / height)) / w, sourceUV.yMax / h ) );
							uvs.Add( new Vector2( (sourceUV.xMin + sourceUV.width * ((float)(y+1) / height)) / w, sourceUV.yMin / h ) );
							uvs.Add( new Vector2( (sourceUV.xMin + sourceUV.width * ((float)(y+1) / height)) / w, sourceUV.yMax / h ) );
						}
						VerticesAdded( Vector3.left, colors[basis] );
					}
					if( x == width - 1 || (colors[basis+1].a < 200 && !colors[basis+1].Equals(colors[basis])) ) {
						// The vertex order differs per side so the shared triangle pattern winds
						// each quad to face its own normal.
						vertices.Add( new Vector3( x + 1 - xoffset, y - yoffset, 0 ) );
						vertices.Add( new Vector3( x + 1 - xoffset, y + 1 - yoffset, 0 ) );
						vertices.Add( new Vector3( x + 1 - xoffset, y - yoffset, Depth ) );
						vertices.Add( new Vector3( x + 1 - xoffset, y + 1 - yoffset, Depth ) );
						if( UseTopTexture ) {
							Rect sourceUV = TopSprites[0].textureRect;
							float w = TopSprites[0].texture.width;
							float h = TopSprites[0].texture.height;
							uvs.Add( new Vector2( (sourceUV.xMin + sourceUV.width * ((float)y / height)) / w, sourceUV.yMin / h ) );
							uvs.Add( new Vector2( (sourceUV.xMin + sourceUV.width * ((float)(y+1) / height)) / w, sourceUV.yMin / h ) );
							uvs.Add( new Vector2( (sourceUV.xMin + sourceUV.width * ((float)y / height)) / w, sourceUV.yMax / h ) );
							uvs.Add( new Vector2( (sourceUV.xMin + sourceUV.width * ((float)(y+1) / height)) / w, sourceUV.yMax / h ) );
						}
						VerticesAdded( Vector3.right, colors[basis] );
					}
					//BottomEdge
					if( y == 0 || (colors[basis - rowWidthInTexels].a < 200 && !colors[basis - rowWidthInTexels].Equals(colors[basis])) ) {
						vertices.Add( new Vector3( x - xoffset, y - yoffset, 0 ) );
						vertices.Add( new Vector3( x + 1 - xoffset, y - yoffset, 0 ) );
						vertices.Add( new Vector3( x - xoffset, y - yoffset, Depth ) );
						vertices.Add( new Vector3( x + 1 - xoffset, y - yoffset, Depth ) );
						if( UseTopTexture ) {
							Rect sourceUV = TopSprites[0].textureRect;
							float w = TopSprites[0].texture.width;
							float h = TopSprites[0].texture.height;
							// Bottom and top walls use the x fraction instead.
							uvs.Add( new Vector2( (sourceUV.xMin + sourceUV.width * ((float)x / width)) / w, sourceUV.yMin / h ) );
							uvs.Add( new Vector2( (sourceUV.xMin + sourceUV.width * ((float)(x+1) / width)) / w, sourceUV.yMin / h ) );
							uvs.Add( new Vector2( (sourceUV.xMin + sourceUV.width * ((float)x / width)) / w, sourceUV.yMax / h ) );
							uvs.Add( new Vector2( (sourceUV.xMin + sourceUV.width * ((float)(x+1) / width)) / w, sourceUV.yMax / h ) );
						}
						VerticesAdded( Vector3.down, colors[basis] );
					}
					//TopEdge
					if( y == height - 1 || (colors[basis + rowWidthInTexels].a < 200 && !colors[basis + rowWidthInTexels].Equals(colors[basis])) ) {
						vertices.Add( new Vector3( x - xoffset, y + 1 - yoffset, 0 ) );
						vertices.Add( new Vector3( x - xoffset, y + 1 - yoffset, Depth ) );
						vertices.Add( new Vector3( x + 1 - xoffset, y + 1 - yoffset, 0 ) );
						vertices.Add( new Vector3( x + 1 - xoffset, y + 1 - yoffset, Depth ) );
						if( UseTopTexture ) {
							Rect sourceUV = TopSprites[0].textureRect;
							float w = TopSprites[0].texture.width;
							float h = TopSprites[0].texture.height;
							uvs.Add( new Vector2( (sourceUV.xMin + sourceUV.width * ((float)x / width)) / w, sourceUV.yMin / h ) );
							uvs.Add( new Vector2( (sourceUV.xMin + sourceUV.width * ((float)x / width)) / w, sourceUV.yMax / h ) );
							uvs.Add( new Vector2( (sourceUV.xMin + sourceUV.width * ((float)(x+1) / width)) / w, sourceUV.yMin / h ) );
							uvs.Add( new Vector2( (sourceUV.xMin + sourceUV.width * ((float)(x+1) / width)) / w, sourceUV.yMax / h ) );
						}
						VerticesAdded( Vector3.up, colors[basis] );
					}
				}
			}
		}
		mesh.name = "Vixified";
		mesh.vertices = vertices.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.normals = normals.ToArray();
		// A mesh gets either UVs for the top texture or vertex colours, never both.
		if( UseTopTexture ) {
			mesh.uv = uvs.ToArray();
		} else {
			mesh.colors32 = vcolors.ToArray();
		}
		// Frames stay hidden until SwitchSprite shows one.
		VixObject.SetActive( false );
	}
	
	/// <summary>
	/// Builds two triangles, (0,1,2) and (2,1,3), over the last four vertices, with one flat normal
	/// and, when untextured, one colour. The third quad starts at 8, giving 8, 9, 10, 10, 9, 11.
	/// </summary>
	void VerticesAdded( Vector3 normal, Color32 col ) {
		triangles.Add( vcount );
		triangles.Add( vcount + 1 );
		triangles.Add( vcount + 2 );
		triangles.Add( vcount + 2 );
		triangles.Add( vcount + 1 );
		triangles.Add( vcount + 3 );
		normals.Add( normal );
		normals.Add( normal );
		normals.Add( normal );
		normals.Add( normal );
		if( !UseTopTexture ) {
			vcolors.Add( col );
			vcolors.Add( col );
			vcolors.Add( col );
			vcolors.Add( col );
		}
		
		vcount += 4;
	}
	
	/// <summary>
	/// The same name does nothing; otherwise the current frame is hidden and the new one shown. An
	/// unknown name is built on the spot from spr.sprite, so the renderer must already show that
	/// sprite.
	/// </summary>
	public void SwitchSprite( string to ) {
		if( currentSprite != to ) {
			if( currentSprite != null ) {
				depthFrames[currentSprite].gameObject.SetActive( false );
			}
			currentSprite = to;
			if( !depthFrames.ContainsKey( currentSprite ) ) {
				allSprites.Add( currentSprite, spr.sprite );
				VixifySprite( currentSprite ); // in case we were slow initializing the depthframes
			}
			depthFrames[currentSprite].gameObject.SetActive( true );
		}
	}
}
