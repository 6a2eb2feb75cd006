// Stand-in for Unity's TextAsset: the text of a text file under Resources/.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Text = text ?? "";
        }

        public string text { get { return m_Text; } }
    }
}
