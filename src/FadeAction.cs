using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the target's alpha through the ColorAdapter for what it carries: a TextMesh, a Renderer or
/// a UI Graphic. Children keep their own alpha.
/// </summary>
public class FadeAction : BaseAction
{
    private readonly LerpHelper<float> _helper = new LerpHelper<float>();
    private ColorAdapter _adapter;

    public FadeAction(float end, float duration, Easer easer, LerpDirection direction)
    {
        _helper.Construct(end, false, duration, easer, direction);
    }

    public static FadeAction FadeTo(float alpha, float duration, Easer easer = null, LerpDirection direction = LerpDirection.Forward)
    {
        return new FadeAction(alpha, duration, easer, direction);
    }

    public static FadeAction FadeOut(float duration, Easer easer = null, LerpDirection direction = LerpDirection.Forward)
    {
        return new FadeAction(0.0f, duration, easer, direction);
    }

    private static ColorAdapter GetAdapter(GameObject target)
    {
        TextMesh textMesh = target.GetComponent<TextMesh>();
        if (textMesh != null)
            return new TextMeshRendererColor(textMesh);

        Renderer renderer = target.GetComponent<Renderer>();
        if (renderer != null)
            return new RendererColor(renderer);

        Graphic graphic = target.GetComponent<Graphic>();
        if (graphic != null)
            return new GraphicColor(graphic);

        return null;
    }

    public override void Play(GameObject target)
    {
        _adapter = GetAdapter(target);

        if (_adapter == null)
        {
            Debug.LogWarning("Nothing to fade!");
            _helper.Stop();
            return;
        }

        _helper.Start = _adapter.GetAlpha();
        _helper.Play();
    }

    public override void Reset()
    {
        _adapter.SetAlpha(_helper.Start, false);
    }

    public override void Stop(bool forceEnd = false)
    {
        if (!_helper.IsFinished())
        {
            _helper.Stop();

            if (forceEnd)
                _adapter.SetAlpha(_helper.End, false);
        }
    }

    public override bool IsFinished()
    {
        return _helper.IsFinished();
    }

    public override bool Update(float deltaTime)
    {
        if (!_helper.IsFinished())
            _adapter.SetAlpha(_helper.Update(deltaTime), false);

        return _helper.IsFinished();
    }
}
