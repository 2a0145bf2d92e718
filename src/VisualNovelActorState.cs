/*
 * One pose of a character: its main sprite plus child sprites that make up expressions, each
 * driven through its ObjectController with Eksyens actions. Init registers every sprite under its
 * object name. An expression, looked up by name in Expressions, lists element names, and the
 * matching child sprites become the active set that RunAction and expression changes address.
 * InitExpression sets that active set without animation, while ChangeExpression plays
 * OutExpression on the old set and InExpression on the new one.
 */
using UnityEngine;
using System.Collections.Generic;

public class VisualNovelActorState : MonoBehaviour 
{
    public Dictionary<string, VisualNovelExpression> Expressions;

    private VisualNovelExpression m_currentExpression;

    private string m_name;
    public string Name { get { return m_name; } }

    private UnitySpriteController m_sprite;
    private Dictionary<string, UnitySpriteController> m_expressionSprites;
    private List<UnitySpriteController> m_activeExpressionSprites;
    private Dictionary<string, ObjectController> m_objectControllers;

    public Vector2 Size;

    void Awake()
    {
        m_name = gameObject.name;
        m_sprite = GetComponent<UnitySpriteController>();
        m_expressionSprites = new Dictionary<string, UnitySpriteController>();
        m_activeExpressionSprites = new List<UnitySpriteController>();
        m_objectControllers = new Dictionary<string, ObjectController>();
        m_currentExpression = null;
    }

    public void Init()
    {
        //*character state sprite
        m_objectControllers.Add(m_sprite.name, m_sprite.GetComponent<ObjectController>());
        // The main sprite is registered first, so RunAction can find it under its own name.
        AFEksyen.InitializeActionController(m_objectControllers[m_sprite.name], this);

        //* character expresion sprites
        UnitySpriteController[] sprites = GetComponentsInChildren<UnitySpriteController>();
        foreach (UnitySpriteController sprite in sprites)
        {
            // GetComponentsInChildren also returns this object's own sprite, so it is skipped here
            // to avoid a duplicate key.
            if (sprite != m_sprite)
            {
                m_expressionSprites.Add(sprite.name, sprite);
                m_objectControllers.Add(sprite.name, sprite.GetComponent<ObjectController>());
                AFEksyen.InitializeActionController(m_objectControllers[sprite.name], this);
            }
        }
    }

    public void InitExpression(string expression)
    {
        if (Expressions.ContainsKey(expression))
        {
            m_currentExpression = Expressions[expression];
        }
        else
        {
            // An unknown name leaves the current expression and its active sprites unchanged.
            return;
        }

        m_activeExpressionSprites.Clear();
        foreach (string element in m_currentExpression.Elements)
        {
            // Elements that have no matching child sprite are skipped without error.
            if (m_expressionSprites.ContainsKey(element))
            {
                m_activeExpressionSprites.Add(m_expressionSprites[element]);
            }
        }
    }

    public void RunAction(string action)
    {
        Eksyens.Actions(m_objectControllers[m_sprite.name]).Run(action);
        // Actions go to the main sprite and, once an expression is set, to each of that
        // expression's active sprites.
        if (m_currentExpression != null)
        {
            foreach (UnitySpriteController sprite in m_activeExpressionSprites)
            {
                Eksyens.Actions(m_objectControllers[sprite.name]).Run(action);
            }
        }
    }

    public bool ChangeExpression(string expression)
    {
        if (Expressions.ContainsKey(expression))
        {
            return ChangeExpression(Expressions[expression]);
        }

        return false;
    }

    private bool ChangeExpression(VisualNovelExpression expression)
    {
        //* Turn off old expression
        foreach (UnitySpriteController sprite in m_activeExpressionSprites)
        {
            Eksyens.Actions(m_objectControllers[sprite.name]).Run("OutExpression");
        }

        m_activeExpressionSprites.Clear();
        //* Turn on new expression
        bool ret = true;
        foreach (string element in expression.Elements)
        {
            bool status = false;

            if (m_expressionSprites.ContainsKey(element))
            {
                m_activeExpressionSprites.Add(m_expressionSprites[element]);
                Eksyens.Actions(m_objectControllers[m_expressionSprites[element].name]).Run("InExpression");
                status = true;   
            }

            // A single element without a sprite makes the result false, but the elements that were
            // found are still shown; e.g. elements A and B with only A present shows A and returns
            // false.
            ret = ret && status;
        }

        m_currentExpression = expression;

        return ret;
    }
}
