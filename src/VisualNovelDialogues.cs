/*
 * Shows speaker names and dialogue with a typewriter effect, in either a boxed dialogue mode or a
 * narrative mode. SetText picks the mode from the speaker name, word-wraps the text and primes the
 * typer state. Update then reveals characters each frame at TypingSpeed per second until the whole
 * string shows, and the continue indicator appears. SkipWriting jumps straight to the full text,
 * while ShowText, HideText and ClearText toggle or reset all text elements together. Start caches
 * the renderers that SetText uses, so it must run before SetText.
 */
using UnityEngine;
using System.Text;

public class VisualNovelDialogues : MonoBehaviour
{
    /// <summary>
    /// A narrative line starting with this character wipes the earlier narrative text instead of
    /// appending to it.
    /// </summary>
    const char NARRATIVE_CLEAR_CHAR = '%';
    /// <summary>
    /// Wrap widths in characters for dialogue and narrative modes.
    /// </summary>
    const int CHAR_IN_LINE = 75;
    const int CHAR_IN_LINE_NARRATIVE = 70;

    public tk2dTextMesh Name;
    public tk2dTextMesh Dialogue;
    public tk2dTextMesh Narrative;
    public UnitySpriteController Indicator;
    public UnitySpriteController DecorativeLeft;
    public UnitySpriteController DecorativeRight;

    private Renderer m_NameRenderer;
    private Renderer m_DialogueRenderer;
    private Renderer m_NarrativeRenderer;

    /// <summary>
    /// m_typerText holds the full wrapped target; m_typerIndex counts revealed characters as a
    /// float, so fractional progress carries over between frames.
    /// </summary>
    private string m_typerText;
    private float m_typerIndex;

    private float m_typingSpeed = 25;
    private bool m_isTyping;
    private bool m_isNarrativeMode;

    public float TypingSpeed
    {
        get { return m_typingSpeed; }
        set { m_typingSpeed = value; }
    }

    public bool IsTyping { get { return m_isTyping; } }
    public bool IsNarrativeMode { get { return m_isNarrativeMode; } }
    
    void Start()
    {
        m_NameRenderer = Name.renderer;
        m_DialogueRenderer = Dialogue.renderer;
        m_NarrativeRenderer = Narrative.renderer;

        m_NameRenderer.enabled = false;
        m_DialogueRenderer.enabled = false;
        m_NarrativeRenderer.enabled = false;

        Indicator.CachedGameObject.SetActive(false);

        DecorativeLeft.Pivot = new Vector2(0.5f, 0);
        DecorativeLeft.Visible = false;

        DecorativeRight.Pivot = new Vector2(-0.5f, 0);
        DecorativeRight.Visible = false;
    }

    void Update()
    {
        if (m_isTyping)
        {
            if (m_typerIndex < m_typerText.Length)
            {
                // Characters per second times frame time: at 25 and 0.02 s a frame, 0.5 characters
                // are added, so one new character shows every second frame.
                m_typerIndex += Time.deltaTime * m_typingSpeed;

                int nChar = Mathf.FloorToInt(m_typerIndex);

                string txt = (nChar < m_typerText.Length) ? m_typerText.Substring(0, nChar) : m_typerText;

                if (m_isNarrativeMode)
                {
                    Narrative.text = txt;
                }
                else
                {
                    Dialogue.text = txt;
                }
            }
            else
            {
                // The frame after the index reaches the end stops typing and shows the indicator.
                m_isTyping = false;
                Indicator.CachedGameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Splits on existing newlines, then breaks each paragraph into lines of at most char_per_line
    /// characters at whitespace, dropping leading whitespace on continuation lines. Every output
    /// line ends with '\n', including the last, and an empty paragraph becomes a blank line.
    /// </summary>
    string WordWrap(string text, int char_per_line)
    {
        int carriage_return_pos;
        StringBuilder result = new StringBuilder();

        for (int current_pos = 0; current_pos < text.Length; current_pos = carriage_return_pos)
        {
            int current_end = text.IndexOf('\n', current_pos);

            if (current_end == -1)
            {
                carriage_return_pos = current_end = text.Length;
            }
            else
            {
                carriage_return_pos = current_end + "\n".Length;
            }

            // A long paragraph loops here, emitting one line per pass until its end is reached.
            if (current_end > current_pos)
            {
                do
                {
                    int len_until_end_pos = current_end - current_pos;

                    if (len_until_end_pos > char_per_line)
                    {
                        len_until_end_pos = BreakLine(text, current_pos, char_per_line);
                    }

                    result.Append(text, current_pos, len_until_end_pos);
                    result.Append('\n');

                    current_pos += len_until_end_pos;

                    for (; current_pos < current_end && char.IsWhiteSpace(text[current_pos]); current_pos++) ;
                }
                while (current_end > current_pos);
            }
            else
            {
                result.Append('\n');
            }
        }

        return result.ToString();
    }

    /// <summary>
    /// Only called when more than max characters remain, so text[pos + max] exists. It scans back
    /// from pos + max for whitespace, and finding none means a hard cut at max. Otherwise it steps
    /// back over the whitespace run and returns the length up to the last word character. Example:
    /// "hello world foo" with max 8 finds the space at 5, steps back to 4 and returns 5, giving
    /// "hello".
    /// </summary>
    int BreakLine(string text, int pos, int max)
    {
        int i = max;

        for (; i >= 0 && !char.IsWhiteSpace(text[pos + i]); i--) ;

        if (i < 0)
        {
            return max;
        }

        for (; i >= 0 && char.IsWhiteSpace(text[pos + i]); i--) ;

        return i + 1;
    }

    public void SetText(string name, string dialogue)
    {
        // The speaker name "Narrative" selects narrative mode; any other name, including null,
        // uses the dialogue box.
        if (name == "Narrative")
        {
            m_isNarrativeMode = true;
        }
        else
        {
            m_isNarrativeMode = false;
        }

        if (m_isNarrativeMode)
        {
            m_NarrativeRenderer.enabled = true;
            m_NameRenderer.enabled = false;
            m_DialogueRenderer.enabled = false;

            DecorativeLeft.Visible = false;
            DecorativeRight.Visible = false;
        }
        else
        {
            m_NarrativeRenderer.enabled = false;
            m_NameRenderer.enabled = true;
            m_DialogueRenderer.enabled = true;

            DecorativeLeft.Visible = true;
            DecorativeRight.Visible = true;

            if (!string.IsNullOrEmpty(name))
            {
                // "NarrativeDown" keeps the dialogue box but hides the name and the decorations.
                if (name == "NarrativeDown")
                {
                    m_NameRenderer.enabled = false;
                    DecorativeLeft.Visible = false;
                    DecorativeRight.Visible = false;
                }
                else
                {
                    Name.text = name;

                    // Integer division gives half the name length in whole characters, times 15
                    // units; a 7-letter name gives 3 * 15 = 45 units on each side.
                    float elements_offset = Name.text.Length / 2 * 15;

                    DecorativeLeft.Position = new Vector2(Name.transform.position.x - elements_offset, Name.transform.position.y);
                    DecorativeRight.Position = new Vector2(Name.transform.position.x + elements_offset, Name.transform.position.y);
                }
            }
        }

        // An empty dialogue leaves the typer state untouched, so no typing starts.
        if (!string.IsNullOrEmpty(dialogue))
        {
            if (m_isNarrativeMode)
            {
                if (dialogue[0] == NARRATIVE_CLEAR_CHAR)
                {
                    Narrative.text = string.Empty;
                    dialogue = dialogue.Substring(1);

                    m_typerText = WordWrap(dialogue, CHAR_IN_LINE_NARRATIVE);
                    m_typerIndex = 0;
                }
                else
                {
                    // Appended narrative keeps the old text on screen: typing starts at its
                    // current length, so only the new part is revealed.
                    Narrative.text += "\n";

                    dialogue = WordWrap(dialogue, CHAR_IN_LINE_NARRATIVE);
                    m_typerText = Narrative.text + dialogue;
                    m_typerIndex = Narrative.text.Length;
                }
            }
            else
            {
                Dialogue.text = string.Empty;

                m_typerText = WordWrap(dialogue, CHAR_IN_LINE);
                m_typerIndex = 0;
            }

            m_isTyping = true;
            Indicator.CachedGameObject.SetActive(false);
        }
    }

    public void SkipWriting()
    {
        if (m_isNarrativeMode)
        {
            Narrative.text = m_typerText;
        }
        else
        {
            Dialogue.text = m_typerText;
        }

        // Setting the index to the end lets the next Update finish typing and show the indicator.
        m_typerIndex = m_typerText.Length;
    }

    /// <summary>
    /// Approximates the line count from characters at 75 per line, newlines included; 150
    /// characters report 2.
    /// </summary>
    public float GetDialogueLines()
    {
        return Dialogue.text.Length / (float)CHAR_IN_LINE;
    }

    public void ShowText()
    {
        // Enables all three text renderers regardless of the current mode.
        m_NameRenderer.enabled = true;
        m_DialogueRenderer.enabled = true;
        m_NarrativeRenderer.enabled = true;

        DecorativeLeft.Visible = true;
        DecorativeRight.Visible = true;

        Indicator.CachedGameObject.SetActive(true);
    }

    public void HideText()
    {
        m_NameRenderer.enabled = false;
        m_DialogueRenderer.enabled = false;
        m_NarrativeRenderer.enabled = false;

        DecorativeLeft.Visible = false;
        DecorativeRight.Visible = false;

        Indicator.CachedGameObject.SetActive(false);
    }

    public void ClearText()
    {
        HideText();

        Name.text = string.Empty;
        Dialogue.text = string.Empty;
        Narrative.text = string.Empty;
    }
}
