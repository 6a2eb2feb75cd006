using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One event of a ScriptManager event script: the listener (component name) and method to call with its
/// parameters, whether the script waits for the listener before going on, and the events nested under it.
/// </summary>
public class EventTreeNode
{
    public ArrayList m_Parameters;
    public string m_ComponentName;
    public string m_FunctionName;
    public bool m_IsBlocking;

    private EventTreeNode m_Parent;
    private EventTreeNodeCollection m_Children;

    //----------------------------------------------------------------------------------

    public EventTreeNode()
    {
        m_Parameters = new ArrayList();
        m_Children = new EventTreeNodeCollection(this);
    }

    public EventTreeNode Parent
    {
        get { return m_Parent; }
    }

    public EventTreeNodeCollection Children
    {
        get { return m_Children; }
    }

    //----------------------------------------------------------------------------------

    /// <summary>
    /// Drops the nodes under this one and unhooks it from its parent.
    /// </summary>
    public void Dispose()
    {
        foreach (EventTreeNode child in m_Children.m_Nodes)
        {
            child.m_Parent = null;
            child.Dispose();
        }
        m_Children.m_Nodes.Clear();
        if (m_Parent != null)
        {
            m_Parent.m_Children.m_Nodes.Remove(this);
            m_Parent = null;
        }
    }

    //----------------------------------------------------------------------------------

    /// <summary>
    /// The ordered children of a node; adding a node makes this node its parent.
    /// </summary>
    public class EventTreeNodeCollection
    {
        internal readonly List<EventTreeNode> m_Nodes = new List<EventTreeNode>();
        private readonly EventTreeNode m_Owner;

        internal EventTreeNodeCollection(EventTreeNode owner)
        {
            m_Owner = owner;
        }

        public int Count
        {
            get { return m_Nodes.Count; }
        }

        public EventTreeNode this[int index]
        {
            get { return m_Nodes[index]; }
        }

        public EventTreeNode Add(EventTreeNode node)
        {
            node.m_Parent = m_Owner;
            m_Nodes.Add(node);
            return node;
        }
    }
}
