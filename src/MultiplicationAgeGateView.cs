using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The parents' gate (flow view AGE_GATE_POPUP): it asks a multiplication of two numbers from 2 to 9 and shows
/// an answer on each answer button (its TextMesh), one of them right. The answer buttons are also in
/// m_SubjectsList. The right answer closes the gate with SUCCESS and hands its PARAMETER back to the view
/// that opened it; a wrong one closes it with CLOSE.
/// </summary>
public class MultiplicationAgeGateView : View
{
    public const string PARAMETER_KEY = "PARAMETER";

    [SerializeField]
    protected TextMesh m_QuestionText;
    [SerializeField]
    protected List<UIButton> m_AnswerButtons = new List<UIButton>();

    private UIButton m_RightAnswerButton;

    //----------------------------------------------------------------------------------

    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);

        AskQuestion();
    }

    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        foreach (UIButton button in m_AnswerButtons)
        {
            if (button.IsFired(subject, args))
            {
                if (button == m_RightAnswerButton)
                {
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    if (m_Parameters.ContainsKey(PARAMETER_KEY))
                    {
                        parameters[PARAMETER_KEY] = m_Parameters[PARAMETER_KEY];
                    }
                    FlowManager.Instance.TriggerAction("SUCCESS", parameters);
                }
                else
                {
                    FlowManager.Instance.TriggerAction("CLOSE");
                }
                return;
            }
        }
    }

    //----------------------------------------------------------------------------------

    private void AskQuestion()
    {
        int left = Random.Range(2, 10);
        int right = Random.Range(2, 10);
        int answer = left * right;
        m_QuestionText.text = left + " x " + right;

        m_RightAnswerButton = m_AnswerButtons[Random.Range(0, m_AnswerButtons.Count)];

        List<int> shownAnswers = new List<int>();
        shownAnswers.Add(answer);

        foreach (UIButton button in m_AnswerButtons)
        {
            int shown = answer;
            while (button != m_RightAnswerButton && shownAnswers.Contains(shown))
            {
                shown = Random.Range(2, 10) * Random.Range(2, 10);
            }
            shownAnswers.Add(shown);
            button.GetComponentInChildren<TextMesh>().text = shown.ToString();
        }
    }
}
