using System;
using System.Collections.Generic;
using TelraTia;
using TelraTia.Extensions;
using TelraTia.Math;
using UnityEngine;
using Xunit;

/// <summary>
/// The TelraTia utility library, System.Collections.Generic.FixedSizedQueue and TypeSafeEnum as callers use them.
/// </summary>
public class TelraTiaTests : GameTest
{
    class RecordingHandler : IMessageHandler
    {
        public readonly List<object> m_Received = new List<object>();
        public Action m_Then;

        public bool HandleMessage(int msg, object param)
        {
            m_Received.Add(param);
            if (m_Then != null)
                m_Then();
            return true;
        }
    }

    //----------------------------------------------------------------------------------

    [Fact]
    public void MathEvaluatorEvaluatesAnExpressionAndReportsABadOne()
    {
        // 4 - 6 = -2; 3 * -2 = -6; -6 / -2 = 3; 5 + 3 = 8 (* / before +, "-2" after an operator is a negative number)
        Assert.Equal(8f, MathEvaluator.EvaluateEquation("5 + 3 * (4 - 6) / -2"));
        // a '-' after ')' is the subtraction operator, not the sign of the next number
        Assert.Equal(0f, MathEvaluator.EvaluateEquation("(1+2) - 3"));
        // a '-' before '(' negates the bracket, before the operator in front of it
        Assert.Equal(-5f, MathEvaluator.EvaluateEquation("-(2 + 3)"));
        Assert.Equal(-4f, MathEvaluator.EvaluateEquation("8 / -(1 + 1)"));

        // Division by zero is logged as an error and the operator gives -1
        List<string> errors = Logged(() => Assert.Equal(-1f, MathEvaluator.EvaluateEquation("4 / 0")), LogType.Error);
        Assert.Equal(new[] { "Divide by Zero!!! Common!" }, errors);

        // An invalid character is dropped, leaving '+' without its second operand
        Assert.Throws<InvalidOperationException>(() => MathEvaluator.EvaluateEquation("5 + a"));
    }

    [Fact]
    public void BezierLineAndPlaneGiveTheirPointsAndIntersections()
    {
        // Cubic weights at t = 0.5: 1/8, 3/8, 3/8, 1/8; quadratic: 1/4, 1/2, 1/4
        Assert.Equal(new Vector3(1f, 1.5f, 0f), Bezier.Cubic(0.5f, Vector3.zero, new Vector3(0f, 2f, 0f), new Vector3(2f, 2f, 0f), new Vector3(2f, 0f, 0f)));
        Assert.Equal(new Vector2(1f, 1f), Bezier.Quadratic(0.5f, Vector2.zero, new Vector2(1f, 2f), new Vector2(2f, 0f)));

        // y = x meets y = -x + 2 at (1, 1); the vertical x = 1 meets y = x there too; parallel lines never meet
        Line diagonal = new Line(Vector2.zero, new Vector2(2f, 2f));
        Assert.Equal(3f, diagonal.GetY(3f));
        Assert.Equal(new Vector2(1f, 1f), Line.GetIntersection(diagonal, new Line(new Vector2(0f, 2f), new Vector2(2f, 0f))));
        Assert.Equal(new Vector2(1f, 1f), Line.GetIntersection(new Line(new Vector2(1f, -5f), new Vector2(1f, 5f)), diagonal));
        Assert.True(float.IsNaN(Line.GetIntersection(diagonal, new Line(new Vector2(0f, 1f), new Vector2(1f, 2f))).x));
        // The normal through (0, 2) meets y = x at (1, 1), which lies on the segment (0,0)-(2,2); (3, 3) does not
        Assert.Equal(new Vector2(1f, 1f), Line.GetNormalIntersectOnLine(Vector2.zero, new Vector2(2f, 2f), new Vector2(0f, 2f)));
        // (1, 3) meets the horizontal segment (0,0)-(2,0) at (1, 0); (3, 1) meets the vertical (0,0)-(0,2) at (0, 1)
        Assert.Equal(new Vector2(1f, 0f), Line.GetNormalIntersectOnLine(Vector2.zero, new Vector2(2f, 0f), new Vector2(1f, 3f)));
        Assert.Equal(new Vector2(0f, 1f), Line.GetNormalIntersectOnLine(Vector2.zero, new Vector2(0f, 2f), new Vector2(3f, 1f)));
        Assert.True(Line.IsWithinSegment(diagonal, new Vector2(1f, 1f)));
        Assert.False(Line.IsWithinSegment(diagonal, new Vector2(3f, 3f)));

        Assert.Equal(new Vector2(1f, 3f), TelraTia.Math.Plane.ToVector2(new Vector3(1f, 2f, 3f), PlaneType.XZ));
        Assert.Equal(new Vector2(2f, 3f), TelraTia.Math.Plane.ToVector2(new Vector3(1f, 2f, 3f), PlaneType.YZ));
    }

    [Fact]
    public void GameMessagingDeliversToARegisteredHandlerUntilItIsRemoved()
    {
        RecordingHandler handler = new RecordingHandler();
        GameMessaging.Instance.AddHandler(handler, 7);
        GameMessaging.Instance.SendMessage(7, "first");
        GameMessaging.Instance.SendMessage(8, "other message");

        GameMessaging.Instance.RemoveHandler(handler, 7);
        GameMessaging.Instance.SendMessage(7, "after removal");

        Assert.Equal(new object[] { "first" }, handler.m_Received);
    }

    [Fact]
    public void GameMessagingLetsAHandlerAddAHandlerAndSendAMessageWhileItHandlesOne()
    {
        RecordingHandler outer = new RecordingHandler();
        RecordingHandler inner = new RecordingHandler();
        outer.m_Then = () =>
        {
            outer.m_Then = null;
            GameMessaging.Instance.AddHandler(inner, 17);
            GameMessaging.Instance.SendMessage(18, "inner");
        };
        GameMessaging.Instance.AddHandler(outer, 17);
        GameMessaging.Instance.AddHandler(inner, 18);

        GameMessaging.Instance.SendMessage(17, "outer");
        GameMessaging.Instance.SendMessage(17, "again");

        Assert.Equal(new object[] { "outer", "again" }, outer.m_Received);
        Assert.Equal(new object[] { "inner", "again" }, inner.m_Received);
        GameMessaging.Instance.RemoveHandler(outer, 17);
        GameMessaging.Instance.RemoveHandler(inner, 17);
        GameMessaging.Instance.RemoveHandler(inner, 18);
    }

    [Fact]
    public void FixedSizedQueueDropsItsOldestItemPastItsSize()
    {
        FixedSizedQueue<int> queue = new FixedSizedQueue<int>(2);
        queue.Enqueue(1);
        queue.Enqueue(2);
        queue.Enqueue(3);
        Assert.Equal(new[] { 2, 3 }, queue.ToArray());

        queue.Limit = 1;
        Assert.Equal(new[] { 3 }, queue.ToArray());

        // A queue equals itself, as a list or dictionary lookup needs, and no other queue
        Assert.True(queue.Equals(queue));
        Assert.False(queue.Equals(new FixedSizedQueue<int>(2)));
    }

    [Fact]
    public void EnumAndVectorExtensionsConvertNamesAndVectors()
    {
        string assetName = GameEnums.eMinigames.POP_STAR.ToString().EnumToAssetName();
        Assert.Equal("PopStar", assetName);
        Assert.Equal(GameEnums.eMinigames.POP_STAR, (GameEnums.eMinigames)Enum.Parse(typeof(GameEnums.eMinigames), assetName.AssetNameToEnum()));

        Assert.Equal(new Vector3(2f, 6f, 12f), new Vector3(1f, 2f, 3f).Mul(new Vector3(2f, 3f, 4f)));
        Assert.Equal(new Vector3(1f, 2f, 3f), new Vector3(2f, 6f, 12f).Div(new Vector3(2f, 3f, 4f)));
        Assert.Equal(new Vector3(1f, 2f, -3f), Vector3.zero.Parse("(1, 2, -3)"));

        // Point decimals read the same on a device that writes a comma
        InGerman(() => Assert.Equal(new Vector3(1.5f, 2f, -3.25f), Vector3.zero.Parse("(1.5, 2, -3.25)")));
    }

    [Fact]
    public void TypeSafeEnumLooksItsValuesUpByString()
    {
        // The values register as eNoteStateId's static fields initialize: a caller names one first (as NoteContext does)
        Assert.Equal("WAITING_STATE", (string)eNoteStateId.WAITING_STATE);
        eNoteStateId tapped = "TAPPED_STATE";
        Assert.Same(eNoteStateId.TAPPED_STATE, tapped);
        Assert.Throws<InvalidCastException>(() => { eNoteStateId unknown = "NO_SUCH_STATE"; });
    }
}
