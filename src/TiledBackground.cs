using System.Collections.Generic;
using UnityEngine;

public class TiledBackground : MonoBehaviour
{
	public enum BG_Material
	{
		Paper,
		Blues,
	}
	
	public float backgroundSizeX = 1.0f;
	public float backgroundSizeY = 1.0f;
	
	/// <summary>
	/// Создание фона
	/// </summary>
	/// <param name="_parent">Родительский объект (<see cref="Transform"/>).</param>
	/// <param name="_bg_mat">Параметры фона</param>
	public static TiledBackground MakeIt(float sizeX, float sizeY, BG_Material _bg_mat, Transform _parent = null)
	{
		// Parenting happens first, then the local position is zeroed, so the panel is centred on
		// the parent.
		GameObject background = new GameObject("PaperBackground");
		background.transform.parent = _parent;
		background.transform.localPosition = Vector3.zero;
		background.layer = LayerMask.NameToLayer("Interface");
		
		TiledBackground paperBackground = background.AddComponent<TiledBackground>();
		
		paperBackground.MakeBackground(sizeX, sizeY, _bg_mat);
		
		return paperBackground;
	}

    /// <summary>
    /// Builds the whole panel as one mesh with a single atlas material, so there is one renderer
    /// instead of one object per tile.
    /// </summary>
    private void MakeBackground(float sizeX, float sizeY, BG_Material _bg_mat)
    {
		string texName1 = "paper_main";
		string texName2 = "paper_main";

		string texName3 = "paper_top_corner.png";
		string texName4 = "paper_top_";
		
		string texName5 = "paper_bot_corner.png";
		string texName6 = "paper_bot_";
		
		string texName7 = "paper_side_";
		
		// Вертикальных сторон может быть больше или равно 2
		int maxVertSides = 6;
		
		// Срединных компонент может быть больше чем 1, и горизонтальных сторон тоже
		int maxHorizMiddleSides = 6;
    	
		switch (_bg_mat) {
			case BG_Material.Blues:
				texName1 = "msg_blue_tile1";
				texName2 = "msg_blue_tile";

				texName3 = "msg_blue_corner_top.png";
				texName4 = "msg_blue_tile_top";

				texName5 = "msg_blue_corner_bot.png";
				texName6 = "msg_blue_tile_bot";
				
				texName7 = "msg_blue_tile_side";
				
				// The blue variant has fewer side and edge variants than paper. These maxima must
				// match the sprite names present in the atlas.
				maxVertSides = 2;
				maxHorizMiddleSides = 4;
		        
				break;
		    case BG_Material.Paper:
		        break;
		}

		// Это размеры одного спрайта этого фона
		Vector2 spriteSize1 = SpriteCreator.GetSpriteSize("Atlases/Interface2", texName1+".png"); 
		
		// Это размеры всего фона исходя из размера одного спрайта
    	int h = Mathf.FloorToInt(sizeX / spriteSize1.x);
    	// The size is rounded down to whole tiles. For example, sizeX 5 with 2-wide tiles gives h
    	// = 2 and width 4. A size smaller than one tile gives 0 tiles, leaving only the corners.
    	backgroundSizeX = spriteSize1.x * h;
		
    	int v = Mathf.FloorToInt(sizeY / spriteSize1.y);
    	backgroundSizeY = spriteSize1.y * v;
        
		// Both components are added on the panel's own object, so MakeBackground must run only
		// once per component.
		MeshRenderer renderer = (MeshRenderer)gameObject.AddComponent(typeof(MeshRenderer));
		renderer.sharedMaterial = SpriteCreator.GetAtlasMaterial("Atlases/Interface2");
        renderer.castShadows = false;
        renderer.receiveShadows = false;
		
        MeshFilter meshFilter = (MeshFilter)gameObject.AddComponent(typeof(MeshFilter));

        List<Vector3> vertexes = new List<Vector3>();
		List<Vector2> textureCoords = new List<Vector2>();
		List<int> faces = new List<int>();
		
		// Левый верхний угол
		AddSpritePoints(texName3, "Atlases/Interface2", new Vector3(-backgroundSizeX/2, backgroundSizeY/2, 0), new Vector2(1, 0), false, false, vertexes, textureCoords, faces);
		// Правый верхний угол
		AddSpritePoints(texName3, "Atlases/Interface2", new Vector3(backgroundSizeX/2, backgroundSizeY/2, 0), new Vector2(0, 0), false, true, vertexes, textureCoords, faces);
		// Правый нижний угол
		AddSpritePoints(texName5, "Atlases/Interface2", new Vector3(backgroundSizeX/2, -backgroundSizeY/2, 0), new Vector2(0, 1), false, true, vertexes, textureCoords, faces);
		// Левый нижний угол
		AddSpritePoints(texName5, "Atlases/Interface2", new Vector3(-backgroundSizeX/2, -backgroundSizeY/2, 0), new Vector2(1, 1), false, false, vertexes, textureCoords, faces);
		
		// Номер текущего спрайта (нужно чтобы не было двух одинаковых спрайтов подряд)
		int currSpriteNumber = -1;
		
		for (int i=0; i<h; i++)
		{
			// randomize
			int randomSprite = -1;
			// Rerolls until the result differs from the previous column, so neighbours never
			// repeat. This loop ends only if there are at least two variants.
			while(true)
			{
				randomSprite = Random.Range(1, maxHorizMiddleSides+1);
				if (randomSprite != currSpriteNumber)
				{
					currSpriteNumber = randomSprite;
					break;
				}		
			}
			
			// верхний спрайт
			AddSpritePoints(texName4 + randomSprite.ToString()+".png", "Atlases/Interface2", new Vector3(-backgroundSizeX/2 + spriteSize1.x*i, backgroundSizeY/2, 0), new Vector2(0, 0), false, false, vertexes, textureCoords, faces);
			
			for (int j=0; j<v; j++)
			{
				// центральный спрайт
				string centralSprite = string.Empty;
				if (_bg_mat == BG_Material.Blues)
				    centralSprite = texName2 + randomSprite.ToString()+".png";
				else
				    centralSprite = texName1 + ".png";
				
				// In the Blues variant, the centre tiles reuse the column's random number, so the
				// top, centre and bottom of a column match. Paper uses one centre sprite
				// everywhere.
				AddSpritePoints(centralSprite, "Atlases/Interface2", new Vector3(-backgroundSizeX/2 + spriteSize1.x*i, backgroundSizeY/2 - spriteSize1.y*j, 0), new Vector2(0, 1), false, false, vertexes, textureCoords, faces);
			}
			
			// нижний спрайт
			AddSpritePoints(texName6 + randomSprite.ToString()+".png", "Atlases/Interface2", new Vector3(-backgroundSizeX/2 + spriteSize1.x*i, -backgroundSizeY/2, 0), new Vector2(0, 1), false, false, vertexes, textureCoords, faces);
		}
		
		//боковые (рандомные на каждой строчке)
		for (int j=0; j<v; j++)
		{
			int leftSide = -1;
			int rightSide = -1;

			// The left side only has to differ from the last number drawn, which carries over from
			// the top row. The right side only has to differ from the left side. Both need
			// maxVertSides of at least 2 to terminate.
			while(true)
			{
				leftSide = Random.Range(1, maxVertSides+1);
				if (leftSide != currSpriteNumber)
				{
					currSpriteNumber = leftSide;
					break;
				}		
			}
			
			while(true)
			{
				rightSide = Random.Range(1, maxVertSides+1);
				if (rightSide != leftSide)
				{
					break;
				}		
			}
			
			// левый спрайт
			AddSpritePoints(texName7 + leftSide.ToString()+".png", "Atlases/Interface2", new Vector3(-backgroundSizeX/2, backgroundSizeY/2 - spriteSize1.y*j, 0), new Vector2(1, 1), false, false, vertexes, textureCoords, faces);
			
			// правый спрайт
			AddSpritePoints(texName7 + rightSide.ToString()+".png", "Atlases/Interface2", new Vector3(backgroundSizeX/2, backgroundSizeY/2 - spriteSize1.y*j, 0), new Vector2(0, 1), false, true, vertexes, textureCoords, faces);
		}
		
		
	    // Vertices, UVs and indices stay aligned because every successful AddSpritePoints call
	    // adds exactly 4 of each per quad.
	    Mesh mesh = new Mesh();
		mesh.vertices = vertexes.ToArray();
	    mesh.uv = textureCoords.ToArray();
	    mesh.triangles = faces.ToArray();
	    meshFilter.mesh = mesh;
	}
	
	/// <summary>
	/// Добавляет спрайт из атласа в массивы vertex, tex, faces
	/// </summary>
	/// <param name="spriteName">Имя текстурки</param>
	/// <param name="atlasName">Имя атласа</param>
	/// <param name="position">Смещение от начала координат</param>
	/// <param name="anchor">Якорь</param>
	/// <param name="isNeedFlipHorizontal">Флип по оси Х</param>
	/// <param name="isNeedFlipVertical">Флип по оси Y</param>
	/// <param name="vertex">Массив вертексов, в которые добавится спрайт</param>
	/// <param name="tex">Массив текселей, в которые добавится спрайт</param>
	/// <param name="faces">Массив треугольников, в которые добавится спрайт</param>
	private void AddSpritePoints(string spriteName, string atlasName, Vector3 position, Vector2 anchor, bool isNeedFlipHorizontal, bool isNeedFlipVertical, List<Vector3> vertex, List<Vector2> tex, List<int> faces)
	{
		// Searches the loaded atlas data for the sprite by name. If the atlas or the sprite is not
		// found, nothing is added, and the lists stay consistent.
		for(int i = 0; i < SpriteCreator.loadedAtlasData.Count; ++i)
		{
			if(SpriteCreator.loadedAtlasData[i].atlasPath == atlasName)
			{
				for(int j = 0; j < SpriteCreator.loadedAtlasData[i].atlasXmlData.sprite.Length; ++j)
				{
					if(SpriteCreator.loadedAtlasData[i].atlasXmlData.sprite[j].name == spriteName)// проверяем на совпадение имя спрайта
					{
						SpriteCreator.SriteInfo spriteInfo = SpriteCreator.loadedAtlasData[i].atlasXmlData.sprite[j];// Это информация только о нужном спрайте
						SpriteCreator.AtlasInfo atlasInfo = SpriteCreator.loadedAtlasData[i].atlasXmlData;// Это информация всего атласа, в котором этот самый спрайт
		
						Vector2[] texturePoints = new Vector2[4];
						
						/* ВАЖНО. Должен быть порядок следования точек в массиве texturePoints такой (имееться в виде что если ничего не флипать):
				           
				           2       *
				          * *      *
				        0---3     1---*
				          *        *   *
				          1         0---3
				         
				         */
						
						int[] indexes = new int[4];
						// Flips are done by permuting which corner gets which UV. The vertex
						// positions stay the same.
						if ( !isNeedFlipHorizontal && !isNeedFlipVertical )
						{
							indexes[0] = 0;
							indexes[1] = 1;
							indexes[2] = 2;
							indexes[3] = 3;
						}
						else if( !isNeedFlipHorizontal && isNeedFlipVertical )
						{
							indexes[0] = 3;
							indexes[1] = 2;
							indexes[2] = 1;
							indexes[3] = 0;
						}
						else if( isNeedFlipHorizontal && !isNeedFlipVertical )
						{
							indexes[0] = 1;
							indexes[1] = 0;
							indexes[2] = 3;
							indexes[3] = 2;
						}
						else if( isNeedFlipHorizontal && isNeedFlipVertical )
						{
							indexes[0] = 2;
							indexes[1] = 3;
							indexes[2] = 0;
							indexes[3] = 1;
						}
						
						// V is measured from the bottom, hence atlas height minus top. The
						// texturePixelCrop inset keeps sampling inside the sprite so neighbouring
						// atlas pixels do not bleed in.
						texturePoints[indexes[0]] = new Vector2((spriteInfo.left + SpriteCreator.texturePixelCrop) / atlasInfo.width, (atlasInfo.height - spriteInfo.top - spriteInfo.height + SpriteCreator.texturePixelCrop) / atlasInfo.height);// Получаем координату текселя для левого верхнего угла спрайта
						texturePoints[indexes[1]] = new Vector2((spriteInfo.left + SpriteCreator.texturePixelCrop) / atlasInfo.width, (atlasInfo.height - spriteInfo.top - SpriteCreator.texturePixelCrop) / atlasInfo.height);// Получаем координату текселя для левого нижнего угла спрайта
						texturePoints[indexes[2]] = new Vector2((spriteInfo.left + spriteInfo.width - SpriteCreator.texturePixelCrop) / atlasInfo.width, (atlasInfo.height - spriteInfo.top - SpriteCreator.texturePixelCrop) / atlasInfo.height);// Получаем координату текселя для правого нижнего угла спрайта
						texturePoints[indexes[3]] = new Vector2((spriteInfo.left + spriteInfo.width - SpriteCreator.texturePixelCrop) / atlasInfo.width, (atlasInfo.height - spriteInfo.top - spriteInfo.height + SpriteCreator.texturePixelCrop) / atlasInfo.height);// Получаем координату текселя для правого верхнего угла спрайта
						
						tex.Add(texturePoints[0]);
						tex.Add(texturePoints[1]);
						tex.Add(texturePoints[2]);
						tex.Add(texturePoints[3]);
						
						// The sprite's pixel height, minus the crop on both edges, is converted to
						// world units through the orthographic size, so the quad keeps its pixel
						// size relative to baseScreenHeight.
						float relativeHeight = SpriteCreator.GetRelativeHeight((SpriteCreator.loadedAtlasData[i].atlasXmlData.sprite[j].height - SpriteCreator.texturePixelCrop * 2.0f), SpriteCreator.baseScreenHeight);// Получаем высоту спрайта из атласа в относительных единицах
						float finalHeight = SpriteCreator.orthoCamera.orthographicSize * 2.0f * relativeHeight;// Получем конечную высоту
						// The width follows the cropped aspect ratio. For example, an 80 by 40
						// sprite with crop 0 and finalHeight 0.5 gives a width of 1.0.
						float finalWidth = ((SpriteCreator.loadedAtlasData[i].atlasXmlData.sprite[j].width - SpriteCreator.texturePixelCrop * 2.0f) / (SpriteCreator.loadedAtlasData[i].atlasXmlData.sprite[j].height - SpriteCreator.texturePixelCrop * 2.0f)) * finalHeight;// Получаем отношение ширины к высоте от начального спрайта и на основании этого получаем конечный ширину спрайта
						Vector2 size = new Vector2(finalWidth * 1.0f, finalHeight * 1.0f);
						
						// The anchor shifts the quad. An anchor of (0,0) puts position at the
						// bottom-left and (1,1) puts it at the top-right.
						vertex.Add(position + new Vector3(0 -size.x * anchor.x, 0 - size.y * anchor.y, 0));
						vertex.Add(position + new Vector3(0 -size.x * anchor.x, size.y - size.y * anchor.y, 0));
						vertex.Add(position + new Vector3( size.x - size.x * anchor.x, size.y - size.y * anchor.y, 0));
						vertex.Add(position + new Vector3( size.x - size.x * anchor.x, 0 - size.y * anchor.y, 0));
						
						// This is the index of the quad just added. Its two triangles (0,1,2) and
						// (0,2,3) use the vertex order above.
						int faceNumber = vertex.Count/4-1;
						faces.Add(faceNumber * 4);
						faces.Add(faceNumber * 4 + 1);
						faces.Add(faceNumber * 4 + 2);
						faces.Add(faceNumber * 4);
						faces.Add(faceNumber * 4 + 2);
						faces.Add(faceNumber * 4 + 3);
						
						return;// Добавили спрайт, выходим из функции
					}
				}
			}
		}
	}
}
