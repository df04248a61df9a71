/*
 * Fades a black quad in and out with iTween. Show and Hide move the quad into view or far away
 * instead of turning it on or off. The iTween oncomplete names the completion methods by string.
 * Those methods then forward a matching message to the object given to SetEventReceiver, if there
 * is one.
 */
using UnityEngine;

public class FadeEffect : MonoBehaviour
{
    public Color startColor = new Color(0, 0, 0, 0);
    private GameObject event_receiver = null;
    private float finished_alpha;

    public void SetEventReceiver(GameObject obj)
    {
        event_receiver = obj;
    }

    void Start()
    {
        // Applies the start colour, which by default is transparent black.
        this.renderer.material.color = startColor;
    }

    [ContextMenu("setMat")]
    void SetMat()
    {
        this.renderer.material.shader = Shader.Find("Transparent/vertexLit");
    }

    /// <summary>
    /// Darkens from start_alpha to to_alpha. to_alpha is kept in finished_alpha so
    /// OnFadeOutComplete can decide whether to hide the quad. When onFinishedEvent is false, no
    /// completion callback is registered and the receiver is never notified.
    /// </summary>
    [ContextMenu("fadeout")]
    public void FadeOut(float fade_speed = 2, float to_alpha = 1, bool onFinishedEvent = true, float delay = 0, float start_alpha = 0)
    {
        Show();
        this.renderer.material.color = new Color(0, 0, 0, start_alpha);
        finished_alpha = to_alpha;

        if(onFinishedEvent)
            iTween.FadeTo(gameObject, iTween.Hash("amount", to_alpha, "time", fade_speed, "delay", delay, "oncomplete", "OnFadeOutComplete"));
        else
            iTween.FadeTo(gameObject, iTween.Hash("amount", to_alpha, "time", fade_speed, "delay", delay));
    }

    /// <summary>
    /// Lightens from from_alpha to to_alpha. The quad is always hidden when this fade completes,
    /// whatever alpha it ends at.
    /// </summary>
    [ContextMenu("fadein")]
    public void FadeIn(float fade_speed = 2, float to_alpha = 0, float delay = 0, float from_alpha = 1, bool hide_ground = true)
    {
        Show(hide_ground);
        this.renderer.material.color = new Color(0, 0, 0, from_alpha);
        iTween.FadeTo(gameObject, iTween.Hash("amount", to_alpha, "time", fade_speed, "delay", delay, "oncomplete", "OnFadeInComplete"));
    }

    public void OnFadeInComplete()
    {
        Hide();

        if(event_receiver != null)
        {
            event_receiver.SendMessage("OnFadeInComplete");
        }
    }

    public void OnFadeOutComplete()
    {
        // Only a fade out that ends fully transparent hides the quad; at any other alpha it stays
        // in place.
        if(finished_alpha == 0)
            Hide();

        if(event_receiver != null)
        {
            event_receiver.SendMessage("OnFadeOutComplete");
        }
    }

    public void SetAlpha(float alpha)
    {
        this.renderer.material.color = new Color(0, 0, 0, alpha);
    }

    public void Show(bool hide_ground = true)
    {
        // z is 495 when hide_ground is true and 510 otherwise, which changes the quad's depth at
        // this position.
        float _z = (hide_ground ? 495f : 510f);
        transform.localPosition = new Vector3(325f, 357f, _z);
    }

    public void Hide()
    {
        // Parks the quad at a height of 5300, out of the visible area.
        transform.localPosition = new Vector3(325f, 5300f, -5f);
    }
}
