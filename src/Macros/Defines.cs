using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using UnityEngine;

namespace Macros {
	public static class Defines
	{
		/** Gets the screen's width in pixels. */
		public static float ScreenWidth  { get { return tk2dCamera.Instance.TargetResolution.x; } }
		/** Gets the screen's height in pixels. */
		public static float ScreenHeight { get { return tk2dCamera.Instance.TargetResolution.y; } }
		/** The screen's extents in pixels. */
		public static Rect ScreenExtents { get { return tk2dCamera.Instance.ScreenExtents; } }

		/**
		 * Gets the node's width.
		 *
		 * @return Returns the width of node.
		 */ 
		public static float NodeWidth (tk2dBaseSprite sprite)   { return sprite.GetBounds().size.x; }


		/**
		 * Gets the node's height.
		 *
		 * @return Returns the height of node.
		 */
		public static float NodeHeight (tk2dBaseSprite sprite)  { return sprite.GetBounds().size.y; }

		/**
		 * Gets the node's x position.
		 *
		 * @return Returns the x position of the node.
		 */
		public static float NodeX (tk2dBaseSprite sprite)       {
			return NodeLocalX(sprite) + sprite.GetBounds().min.x;
		}

		/**
		 * Gets the node's y position
		 *
		 * @return Returns the y position of the node.
		 */
		public static float NodeY (tk2dBaseSprite sprite)       {
			return NodeLocalY(sprite) + sprite.GetBounds().min.y;
		}


		/**
		 * Gets the node's x position plus the node's width.

		 * @return Returns the right most x position of the node.
		 */
		public static float NodeRightX (tk2dBaseSprite sprite)  { 
			return NodeLocalX(sprite) + sprite.GetBounds().max.x;
		}

		/**
		 * Gets the node's y position plus the node's height
		 *
		 * @return Returns the upper most y position of the node.
		 */
		public static float NodeUpperY (tk2dBaseSprite sprite)  { 
			return NodeLocalY(sprite) + sprite.GetBounds().max.y;
		}
		public static float NodeLocalX (tk2dBaseSprite sprite)     { return sprite.transform.localPosition.x;  }

		/**
		 * Gets node's y position without considering the node's offset/anchor.
		 *
		 * @returns The node's y position.
		 */
		public static float NodeLocalY (tk2dBaseSprite sprite)      { return sprite.transform.localPosition.y; }

		/**
		 * Gets the node's anchor point in pixels.
		 *
		 * @return Returns the node's anchor point in pixels.
		 */
		public static Vector2 NodeAnchorPoint (tk2dSprite sprite)  {

			Bounds bounds = sprite.GetBounds();

			return new Vector2(Mathf.Abs(bounds.min.x / bounds.size.x), Mathf.Abs(bounds.min.y / bounds.size.y));
		}

		/**
		 * Calculates the 360 degrees directed angle between those vectors.
		 *
		 * With the projection of the vector onto a plane (all Z Set to zero), this method
		 * calculates the amount of rotation around the Z, clockwise and counterclockwise,
		 * that the vector v1 would need to overlap vector v2.
		 *
		 * @param v1 The first vector.
		 * @param v2 The second vector.
		 */
		public static float Angle360 (Vector3 v1, Vector3 v2, Vector3 n)
		{
			float angle = Vector3.Angle(v1, v2);
			float sign = Mathf.Sign(Vector3.Dot(n, Vector3.Cross(v1, v2)));
			
			float signed_angle = angle * sign;
			return (signed_angle <= 0) ? 360 + signed_angle : signed_angle;
		}

		public static Texture2D SpriteToTexture(tk2dSprite sourceSprite)
		{
			//創建材質，形成自己的貼圖
			Texture2D sourceSpriteTexture =(Texture2D)sourceSprite.GetCurrentSpriteDef().material.mainTexture;
			
			//從第一個貼圖，取出uvs的數組
			Vector2[] uvs =sourceSprite.GetCurrentSpriteDef().uvs;
			//在設定材質時Unity會自動把Y軸反向處理變成1-y
			float LX =sourceSpriteTexture.width*uvs[0].x;
			float BY =sourceSpriteTexture.height*uvs[2].y;
			float RX =sourceSpriteTexture.width*uvs[1].x;
			float UY =sourceSpriteTexture.height*uvs[0].y;
			float width = RX-LX;
			float height =-(UY-BY);
			int px = Mathf.RoundToInt(LX);
			int py = Mathf.RoundToInt((BY-height));
			int pw = Mathf.RoundToInt(width);
			int ph = Mathf.RoundToInt(height);
			Color[] colorData = sourceSpriteTexture.GetPixels(px,py,pw,ph);
			Texture2D oTexture =new Texture2D(pw,ph);
			oTexture.SetPixels(colorData);
			oTexture.Apply();
			return oTexture;
		}

		public static tk2dSprite TextureToTk2dsprite(Texture2D oTexture)
		{	
			Rect rect =new Rect(0,0,oTexture.width,oTexture.height);
			Vector2 pivot =new Vector2(rect.width/2,rect.height/2);
			//這邊是用ForTk2dCamera，表示我們用的是Tk2dCamera
			//玩法不一樣的話，這邊可能要替換掉tk2dSpriteCollectionSize方法
			tk2dSpriteCollectionSize tk2dSize = tk2dSpriteCollectionSize.ForTk2dCamera();
			GameObject go = tk2dSprite.CreateFromTexture(oTexture, tk2dSize, rect, pivot);
			tk2dSprite ttkSprite = go.GetComponent<tk2dSprite>();
			ttkSprite.SortingOrder =0;
			Vector3 scale = ttkSprite.scale;
			scale.Set(1,1,1);
			ttkSprite.scale = scale;
			ttkSprite.transform.Translate(0,0,0);
			return ttkSprite;
		}
		
		public static Texture2D GetSolidTexture(Color C, Vector2 size = default(Vector2))
		{
			if(size == Vector2.zero)
				size = Vector2.one * 2;
			Texture2D tex = new Texture2D((int)size.x, (int)size.y, TextureFormat.RGBA32, false, false);
			Color[] col = new Color[tex.width * tex.height];
			for (int i = 0; i < col.Length; i++)
			{
				col[i] = C;
			}
			tex.SetPixels(col);
			tex.Apply();
			return tex;
		}


	
	
	
	    public static string GetFilePathWithName(string fileName)
{
    return Application.persistentDataPath + "/" + fileName;
}
public static void SerializeObject<T>(T serializableObject, string fileName)
{
    System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    if (serializableObject == null)
        return;
        
    try
    {
        XmlDocument xmlDocument = new XmlDocument();
        XmlSerializer serializer = new XmlSerializer(typeof(T));

        using (MemoryStream stream = new MemoryStream())
        {
            serializer.Serialize(stream, serializableObject);
            stream.Position = 0;
            xmlDocument.Load(stream);
            xmlDocument.Save(fileName);
            stream.Close();
        }
    }
    catch (Exception e)
    {
        Debug.LogException(e);
    }
}

public static T DeSerializeObject<T>(string fileName)
{
    System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    if (string.IsNullOrEmpty(fileName)) return default(T);
    if(!File.Exists(fileName)) return default(T);
    T objectOut = default(T);
        
    try
    {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.Load(fileName);
        string docXmlString = xmlDocument.OuterXml;

        StringReader stringReader = new StringReader(docXmlString);
        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            XmlReader reader = new XmlTextReader(stringReader) { XmlResolver = null };
            try
            {
                objectOut = (T)serializer.Deserialize(reader);
                reader.Close();
            }
            finally
            {
                if (reader != null) reader.Dispose();
            }

            stringReader.Close();
        }
        finally
        {
            if (stringReader != null) stringReader.Dispose();
        }
        
    }
    catch (Exception e)
    {
        Debug.LogException(e);
    }
    return objectOut;
}
		public static IEnumerator Delay(float time, Action callback)
		{
			yield return new WaitForSeconds(time);
			if(callback!=null)
				callback();
		}


		/** Asserts a condition and throws an exception with the given text when it fails. */
		public static void Assert(bool condition, string text) {
			if (!condition) {
				throw new System.Exception (text);
			}
		}

	}
}
