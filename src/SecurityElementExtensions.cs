using System.Collections;
using System.Security;

/// <summary>
/// Element look-ups that SecurityElement lacks.
/// </summary>
public static class SecurityElementExtensions
{
    /// <summary>
    /// The element's direct children with the given tag, in document order (an empty list when there are none).
    /// </summary>
    public static ArrayList GetElementsByTagName(this SecurityElement element, string tag)
    {
        ArrayList elements = new ArrayList();

        if (element.Children != null)
        {
            foreach (SecurityElement child in element.Children)
            {
                if (child.Tag == tag)
                {
                    elements.Add(child);
                }
            }
        }

        return elements;
    }
}
