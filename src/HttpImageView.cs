/*
 * Loads an image from a URL into a UITexture and reports how the load ended through an integer
 * callback. Setting url stores the value and starts the UpdateImage coroutine, and Start assigns
 * start_url so a load begins when the component starts. The coroutine waits for the download,
 * wraps the texture in a new material, then either sizes the texture to its pixel size or applies
 * the fixed reScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 网络图片-自动适配版
/// </summary>
public class HttpImageView : MonoBehaviour {
	/// <summary>
	/// The int reports the path UpdateImage took: 1 pixel-perfect, 2 rescaled, 3 shader not found,
	/// 4 empty url, 5 no sprite, 10 download error.
	/// </summary>
	public delegate void HttpRepond(int para);
	
	public UITexture	sprite;
	public Vector3		reScale;		//适配比例
	public HttpRepond	httpRepond;
    
	private string __url__ = string.Empty;
	public string start_url = string.Empty;
	public bool pixelPerfect = true;
	
	/// 网络图片路径
	public string url 
	{
        // Each assignment starts a new coroutine, even for the same value; overlapping loads each
        // set the material when their download finishes.
        set 
		{
			__url__ = value;
            StartCoroutine(UpdateImage());
        }
        get 
		{
			return __url__;
        }
    }
    	
	void Start() 
	{
		url = start_url;
	}
	
	IEnumerator UpdateImage()
	{
        if (sprite != null && url != null && url.Length > 0)
		{
			WWW loader = new WWW(url);
			yield return loader;
			// After an error the load stops here, so the callback fires only once with 10.
			if (loader.error != null) 
			{
				GameAlert.Show("当前网络不稳定，请稍候再试");
				if (httpRepond != null) 
				{
                    httpRepond(10);
                }
				yield break;
			}
			Texture2D texture = loader.texture;
			Shader shader = Shader.Find("Unlit/Transparent Colored");
			// Without the shader the downloaded texture is never shown and only code 3 is
			// reported.
			if (shader != null) 
			{
				Material material = new Material(shader);
				material.mainTexture = texture;
				sprite.material = material;
				sprite.color = Color.white;
				
				#region 适配操作
				if(pixelPerfect)
				{
					sprite.MakePixelPerfect();//自动适配
					if (httpRepond != null) 
					{
                    	httpRepond(1);
                    }
				}
				else
				{
					resizeImage();//等比缩放
					if (httpRepond != null) 
					{
                    	httpRepond(2);
                    }
				}
				#endregion
			}
			else
			{
				if (httpRepond != null) 
				{
                    httpRepond(3);
                }
			}
        }
		else
		{
			if(sprite != null)
			{
				// An empty url with a sprite sets alpha to 0, hiding whatever image was shown
				// before.
				sprite.color = new Color (0,0,0,0);
				
				if (httpRepond != null) 
				{
                    httpRepond(4);
                }
			}
			else
			{
				if (httpRepond != null) 
				{
                    httpRepond(5);
                }
			}
		}
    }

	/// <summary>
    /// 适配拉伸
    /// </summary>
    private void resizeImage()
	{
		// reScale replaces localScale outright rather than multiplying it, so it must already hold
		// the final scale.
		sprite.transform.localScale = reScale;
	}
}
