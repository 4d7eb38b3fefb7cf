using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ActionTests : Play
{
    private GameObject Target()
    {
        Engine.LoadScene(Constants.Menu);
        return new GameObject("target");
    }

    [Fact]
    public void MovesCurvesJumpsAndScalesEndWhereTheySayAndCallBackOnce()
    {
        GameObject go = Target();
        int calls = 0;
        ActionHelper.PlayAction(go, SequenceAction.Create(
            Move1DAction.MoveXTo(2, 0.1f),
            Move1DAction.LocalMoveYBy(1, 0.1f),
            JumpAction.Create(new Vector3(1, 0, 0), 2, 2, false, 0.2f),
            QuadBezierAction.BezierTo(new Vector3(3, 3, 0), new Vector3(4, 1, 0), 0.1f),
            CubicBezierAction.BezierTo(new Vector3(4, 2, 0), new Vector3(5, 2, 0), new Vector3(5, 1, 0), 0.1f),
            ScaleAction.ScaleTo(new Vector3(2, 2, 1), 0.1f)), () => calls++);
        Run("wait 1");
        Assert.Equal(new Vector3(5, 1, 0), go.transform.position);
        Assert.Equal(new Vector3(2, 2, 1), go.transform.localScale);
        Assert.Equal(1, calls);

        // A z of 1 checks that the jump also carries depth, not only x and y.
        go.transform.position = new Vector3(5, 1, 1);
        JumpAction jump = JumpAction.Create(new Vector3(4, 0, 2), 2, 2, false, 1);
        jump.Play(go);
        jump.Update(0.25f);
        Assert.Equal(new Vector3(6, 3, 1.5f), go.transform.position);
        jump.Update(1);
        Assert.Equal(new Vector3(9, 1, 3), go.transform.position);
        // A replay starts from where the last run ended, so the jump is relative: a quarter in, x
        // is 9 + 4/4, y peaks at 1 + 2 and z is 3 + 2/4.
        jump.Play(go);
        jump.Update(0.25f);
        Assert.Equal(new Vector3(10, 3, 3.5f), go.transform.position);

        // Each curve is played twice from the origin to show a replay takes the new start rather
        // than the first run's.
        foreach (BaseAction curve in new BaseAction[] { QuadBezierAction.BezierTo(new Vector3(1, 1, 1), new Vector3(2, 0, 2), 1),
            CubicBezierAction.BezierTo(new Vector3(1, 1, 1), new Vector3(2, 1, 1), new Vector3(2, 0, 2), 1) })
            for (int i = 0; i < 2; i++)
            {
                go.transform.position = Vector3.zero;
                curve.Play(go);
                curve.Update(1);
                Assert.Equal(new Vector3(2, 0, 2), go.transform.position);
            }
    }

    [Fact]
    public void EveryLerpDirectionRunsItsWay()
    {
        GameObject go = Target();
        var values = new System.Collections.Generic.Dictionary<LerpDirection, float[]>();
        foreach (LerpDirection direction in System.Enum.GetValues(typeof(LerpDirection)))
        {
            LerpHelper<float> helper = new LerpHelper<float>();
            helper.Construct(10, false, 1, null, direction);
            helper.Start = 0;
            helper.Play();
            // The updates add up to 0.25, 1.25 and 2.25 seconds of a 1-second run to 10. Loops
            // wrap back to 2.5, and a ping-pong is 0.25 into its way back (7.5) at 1.25 seconds.
            values[direction] = new[] { helper.Update(0.25f), helper.Update(1.0f), helper.Update(1.0f), helper.IsFinished() ? 1f : 0f };
            Assert.Equal(!helper.IsFinished(), direction.IsInfinite());
        }
        Assert.Equal(new[] { 2.5f, 10, 10, 1 }, values[LerpDirection.Forward]);
        Assert.Equal(new[] { 7.5f, 0, 0, 1 }, values[LerpDirection.Backward]);
        Assert.Equal(new[] { 2.5f, 2.5f, 2.5f, 0 }, values[LerpDirection.ForwardLoop]);
        Assert.Equal(new[] { 7.5f, 7.5f, 7.5f, 0 }, values[LerpDirection.BackwardLoop]);
        Assert.Equal(new[] { 2.5f, 7.5f, 0, 1 }, values[LerpDirection.PingPong]);
        Assert.Equal(new[] { 2.5f, 7.5f, 2.5f, 0 }, values[LerpDirection.PingPongLoop]);

        LerpHelper<float> eased = new LerpHelper<float>();
        eased.Construct(10, true, 1, Ease.BackOut, LerpDirection.Forward);
        eased.Start = 5;
        eased.Play();
        // BackOut overshoots before it settles, so at 0.7 seconds the value is past the end of 5 +
        // 10 = 15.
        Assert.True(eased.Update(0.7f) > 15);
        Assert.Equal(15, eased.Update(0.3f), 3);
    }

    [Fact]
    public void StopEndsOrFreezesAndResetPutsBack()
    {
        GameObject go = Target();
        Move1DAction move = Move1DAction.MoveXTo(4, 1);
        ActionHelper.PlayAction(go, move);
        Run("wait 0.5");
        // Stop with no argument freezes the move where it is, and Reset puts it back to its start.
        move.Stop();
        float x = go.transform.position.x;
        Run("wait 1");
        Assert.Equal(x, go.transform.position.x);
        move.Reset();
        Assert.Equal(0, go.transform.position.x);

        SequenceAction sequence = SequenceAction.Create(Move1DAction.MoveXTo(4, 1), Move1DAction.MoveYTo(3, 1));
        ActionHelper.PlayAction(go, sequence);
        Run("wait 0.5");
        // Stopping to the end jumps the whole sequence to its final place, even though only half
        // of the first move ran.
        ActionHelper.StopAction(go, true);
        Assert.Equal(new Vector3(4, 3, 0), go.transform.position);
        sequence.Reset();
        Assert.Equal(Vector3.zero, go.transform.position);

        int calls = 0;
        // Stopping to the end makes every remaining call at once: indexes 0 to 3 sum to 6.
        DelayCallFuncAction.Create(1, 0.5f, 4, i => calls += i).Stop(true);
        Assert.Equal(6, calls);
        calls = 0;
        // Each call sets its own bit. The first call (1) fires on play, and Stop(true) fires the
        // other three: 1 + 2 + 4 + 8 = 15.
        DelayCallFuncAction each = DelayCallFuncAction.Create(0.1f, 0.5f, 4, i => calls += 1 << i);
        ActionHelper.PlayAction(go, each);
        Assert.Equal(1, calls);
        each.Stop(true);
        Assert.Equal(15, calls);
    }

    [Fact]
    public void ANewActionReplacesTheRunningOnesUnlessPlayedBeside()
    {
        GameObject go = Target();
        int calls = 0;
        ActionHelper.PlayAction(go, Move1DAction.MoveXTo(4, 0.2f), () => calls++);
        // This replaces the X move, so x stays 0 and the first callback never runs.
        ActionHelper.PlayAction(go, Move1DAction.MoveYTo(4, 0.2f), () => calls += 10);
        // Played beside the Y move, so both run. The parallel action ends only after its
        // 0.4-second delay, so its 100 comes between 0.3 and 0.5 seconds.
        ActionHelper.PlayAction(go, ParallelAction.ParallelAll(new BaseAction[] { DelayAction.Create(0.4f), Move1DAction.MoveZTo(1, 0.1f) }), () => calls += 100, true);
        Run("wait 0.3");
        Assert.Equal(new Vector3(0, 4, 1), go.transform.position);
        Assert.Equal(10, calls);
        Run("wait 0.2");
        Assert.Equal(110, calls);
    }

    [Fact]
    public void FadesGoThroughTheAdapterForWhatTheTargetCarries()
    {
        GameObject go = Target();
        SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
        GameObject text = new GameObject("text");
        TextMesh mesh = text.AddComponent<TextMesh>();
        // The RectTransform gives the image an anchored position for the anchored move.
        GameObject ui = new GameObject("ui", typeof(RectTransform));
        Image image = ui.AddComponent<Image>();
        ActionHelper.PlayAction(go, FadeAction.FadeOut(0.1f));
        ActionHelper.PlayAction(text, FadeAction.FadeTo(0.5f, 0.1f));
        ActionHelper.PlayAction(ui, SequenceAction.Create(FadeAction.FadeOut(0.1f), AnchoredMove1DAction.MoveXBy(30, 0.1f)));
        Run("wait 0.3");
        // The sprite fades through its own material, leaving the shared one opaque.
        Assert.Equal(0, sprite.material.color.a);
        Assert.Equal(1, sprite.sharedMaterial.color.a);
        Assert.Equal(0.5f, mesh.color.a);
        Assert.Equal(0, image.color.a);
        Assert.Equal(30, ((RectTransform)ui.transform).anchoredPosition.x);
    }
}
