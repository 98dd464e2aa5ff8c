/*
 * Builds a 2D Toolkit sprite collection at runtime from a TexturePacker plist export and its atlas
 * texture. CreateFromTexturePacker loads the plist into nested Hashtables and reads the atlas size
 * from its metadata. For each frame, in sorted name order, it collects the name without .png, the
 * atlas rect, the rotated flag, the source rect and half the source size. It then passes these
 * parallel arrays to SpriteCollectionGenerator.CreateFromTexture. GetCollectionData calls it with
 * the serialized fields and points the collection and each sprite definition at the given
 * material, using the atlas as that material's main texture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



public class tk2dTexturePacker : MonoBehaviourExt 
{
   	public tk2dSpriteCollectionSize sizeDef = tk2dSpriteCollectionSize.Default() ;
	public Texture2D texturePackerTexture;
	public TextAsset texturePackerExportFile;
	
    public tk2dSpriteCollectionData GetCollectionData(Material mat)
    {
		tk2dSpriteCollectionData data = CreateFromTexturePacker(sizeDef, texturePackerExportFile.text, texturePackerTexture);
		// The caller's material object itself is changed, because its mainTexture is reassigned on
		// the next line.
		data.material = mat;
		data.material.mainTexture = texturePackerTexture;
		data.materials = new Material[] { data.material };
		// Every definition is pointed at the same material, so all sprites render from the one
		// atlas.
		foreach (tk2dSpriteDefinition def in data.spriteDefinitions) {
			def.material = data.material;
		}
				
		return data;
    }
	
	public static tk2dSpriteCollectionData CreateFromTexturePacker(tk2dSpriteCollectionSize spriteCollectionSize, string texturePackerFileContents, Texture texture)
    {
		List<string> imageNames = new List<string>();
		List<Rect> rectList = new List<Rect>();
		
		
		bool rotated = false;
		 string key = string.Empty;
		
		
		// These structs are reused across loop passes; adding one to a list stores a copy, so each
		// list entry keeps its own values.
		Rect frame = new Rect();
		Rect sourceSize = new Rect();
		Vector2 size = Vector2.zero;
		Vector2 realsize = Vector2.zero;
		List<bool> isRotated = new List<bool>();
		List<Rect> spriteSourceSizes = new List<Rect>();
		List<Vector2> spriteOffsetPointsToTrim = new List<Vector2>();
		Hashtable ht = new Hashtable();
		PListManager.LoadPlistFromText(texturePackerFileContents, ref ht);
		
		
		// Strips all braces and splits on commas, for example "{{2,4},{30,40}}" becomes
		// "2","4","30","40".
		Func<string, string[]> SplitValues = arg => 
										{
											arg = arg.Replace("}", string.Empty);
			                            	arg = arg.Replace("{", string.Empty);
			                            return arg.Split(',');
		};
		
		Hashtable metadata = ht["metadata"] as Hashtable ;
		
		string sizeString = metadata["size"] as string;
		// This drops the first and last characters, for example "{1024,512}" becomes "1024,512"
		// and then the size (1024,512).
		string[] vals = sizeString.Substring(1, sizeString.Length - 2).Split(',');
		 size.x = int.Parse(vals[0]);
         size.y = int.Parse(vals[1]);
		
		 Hashtable framesTable = ht["frames"] as Hashtable;
        
        var parserNames = framesTable.Keys.Cast<string>().ToList();
        // Sorting fixes the sprite order by name instead of by Hashtable order, and it keeps the
        // parallel lists aligned.
        parserNames.Sort();
		
        foreach (string i in parserNames)
        {
		 	Hashtable frameItem = framesTable[i] as Hashtable;
         	// Removes ".png" wherever it occurs in the frame name.
         	key = i.Replace(".png",string.Empty);
         	imageNames.Add(key);
			
         	// The cast requires a boolean "rotated" entry on every frame, or it throws.
         	rotated = (bool)frameItem["rotated"];
        
            string s = null;
		    // first we process easy values(singles not arrays)
            isRotated.Add(rotated);
        
            s = frameItem["frame"] as string;
            vals = SplitValues(s);
            // For rotated frames the width and height are swapped, for example "{{2,4},{30,40}}"
            // gives the rect (2,4,40,30).
            s = vals[2];
            vals[2] = rotated ? vals[3] : vals[2];
            vals[3] = rotated ? s : vals[3];
		
            frame.Set(int.Parse(vals[0]), int.Parse(vals[1]), int.Parse(vals[2]), int.Parse(vals[3]));
        
            // sourceSize
            s = frameItem["sourceSize"] as string; 
		    s = frameItem["sourceColorRect"] as string;
            // this value is *MANDATORY*..so dont make checkings..or check for null blablabla...
            vals = SplitValues(s);
       
            // The x and y come from sourceColorRect and the width and height from sourceSize, for
            // example "{{3,5},{20,30}}" and "{32,40}" give (3,5,32,40).
            s = frameItem["sourceSize"] as string;
            vals[2] = SplitValues(s)[0];
            vals[3] = SplitValues(s)[1];
            sourceSize.Set(int.Parse(vals[0]), int.Parse(vals[1]), int.Parse(vals[2]), int.Parse(vals[3]));

		  	// add it to our lists
            rectList.Add(frame);
            spriteSourceSizes.Add(sourceSize);
            // Half the source size is truncated to whole units, for example 33x40 gives (16,20).
            realsize.Set((int)(sourceSize.width / 2), (int)(sourceSize.height / 2));
            spriteOffsetPointsToTrim.Add(realsize);
        }

        return tk2dRuntime.SpriteCollectionGenerator.CreateFromTexture(texture, spriteCollectionSize, 
																		size, imageNames.ToArray() , rectList.ToArray(),
																			spriteSourceSizes.ToArray(), spriteOffsetPointsToTrim.ToArray(),
																			isRotated.ToArray());

    }
}
