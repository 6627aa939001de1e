using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The answer rows of a level: one AnswerRow per answer, cloned from tp_answerRow, in answer
/// order, with cellSize fitted to the longest answer and the number of rows.
/// </summary>
public class AnswerGroup : MonoBehaviour
{
    public AnswerRow tp_answerRow;

    [HideInInspector]
    public List<AnswerRow> answer_rows = new List<AnswerRow>();

    public float cellSize = 60f;

    public void GenerateAnswers(SD_Level level)
    {
        Generate(level.answers);
    }

    public void GenerateAnswers(SD_DailyLevel level)
    {
        Generate(level.answers);
    }

    void Generate(List<string> answers)
    {
        foreach (var row in answer_rows)
        {
            Destroy(row.gameObject);
        }
        answer_rows = new List<AnswerRow>();

        var rect = GetComponent<RectTransform>().rect;
        int longest = answers.Count == 0 ? 1 : answers.Max(a => a.Length);
        cellSize = Mathf.Min(rect.width / longest, rect.height / Mathf.Max(1, answers.Count));

        foreach (var answer in answers)
        {
            var row = Instantiate(tp_answerRow, transform);
            row.gameObject.SetActive(true);
            row.InitAnswer(answer, cellSize);
            answer_rows.Add(row);
        }
    }
}
