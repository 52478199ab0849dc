/*
 * Loads an XML text asset from Resources into a list of elements. Each element is stored as a
 * singly linked chain of Node objects, one node per attribute plus an empty tail node, and every
 * node points to the chain's head through root. ReadXML parses with XmlTextReader and
 * ReadXMLByHand with UXMLReader; both then drop elements that have no attributes. Callers read
 * elements by index or search them for an attribute name and value.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;

public struct NodeKeyValue
{
    public string name;
    public string val;
}

public class XMLHelper {

    /// <summary>
    /// Holds the chain heads; after RewriteInfo, only chains with at least one attribute remain.
    /// </summary>
    ArrayList nodes = new ArrayList();

    /// <summary>
    /// Valid only after a read; it counts the chains kept by RewriteInfo.
    /// </summary>
    public int nodesCount = 0;

    public XMLHelper() { }

    public XMLHelper(string path)
    {
       ReadXML(path);
    }

    public void ReadXML(string path, bool b = false)
    {
        TextAsset text = (TextAsset)Resources.Load(path);
        StringReader sr = new StringReader(text.text);
        XmlTextReader reader = new XmlTextReader(sr);
        reader.XmlResolver = null;
        
            
            // Every reader node, including end tags and text, starts a chain; the ones without
            // attributes are removed later.
            while (reader.Read())
            {
                Node prev_node = new Node();

                Node root = prev_node;
                prev_node.root = prev_node;
                nodes.Add(prev_node);

                while (reader.MoveToNextAttribute())
                {
                    prev_node.name = reader.Name;
                    prev_node.val = reader.Value;

                    Node c_node = new Node();
                    prev_node.next = c_node;

                    // The tail node has no name or value; every loop over a chain stops there
                    // because its next is null.
                    prev_node = c_node;

                    prev_node.root = root;
                }

                prev_node = null;
            }
        
            sr.Close();
            sr.Dispose();

            reader.Close();

        System.GC.Collect();

        reader = null;
        sr = null;

        RewriteInfo();
    }

    void RewriteInfo()
    {
        ArrayList sec_nodes = new ArrayList();
        for (int i = 0; i < nodes.Count; i++ )
        {
            Node n = GetNode(i);

            // A head whose next is null had no attributes.
            if (n.next != null) sec_nodes.Add(n);
        }

        nodes = sec_nodes;
        nodesCount = nodes.Count;
    }

    void ShowInfo()
    {
        for (int i = 0; i < nodesCount; i++)
        {
            Node n = GetNode(i);

            while (n.next != null)
            {
                Debug.Log("Node " + n.name + " " + n.val);
                n = n.next;
            }
        }
    }

    public Node FindItemWithValues(string name, string val)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            Node node = nodes[i] as Node;
            while (node.next != null)
            {
                if (node.name == name && node.val == val)
                {
                    // Returns the head of the first element holding the pair, or null when none
                    // does.
                    return node.root;
                }
                node = node.next;
            }
        }
        return null;
    }

    public Node GetNode(int i)
    {
        return (nodes[i] as Node).root;
    }

    public Node[] GetNodesWithParam(string name, string val)
    {
        ArrayList nds = new ArrayList();

        for (int i = 0; i < nodes.Count; i++)
        {
            Node node = nodes[i] as Node;
            while (node.next != null)
            {
                if (node.name == name && node.val == val)
                {
                    // An element that holds the pair twice is added twice.
                    nds.Add(node.root);
                }
                node = node.next;
            }
        }

        Node[] ret = new Node[nds.Count];
        for (int i = 0; i < nds.Count; i++ )
        {
            ret[i] = (Node)nds[i];
        }

        return ret;
    }

    public void ReadXMLByHand(string path, bool b = false)
    {
        TextAsset text = (TextAsset)Resources.Load(path);
        UXMLReader reader = new UXMLReader(text.text);

        while (reader.Read())
        {
            Node prev_node = new Node();

            Node root = prev_node;
            prev_node.root = prev_node;
            nodes.Add(prev_node);

            while (reader.MoveToNextAttribute())
            {
                prev_node.name = reader.Name;
                prev_node.val = reader.Value;

                Node c_node = new Node();
                prev_node.next = c_node;

                prev_node = c_node;

                prev_node.root = root;
            }

            prev_node = null;
        }
        RewriteInfo();
    }
}

/// <summary>
/// One class serves as both element and attribute: the chain head stands for the element and also
/// carries its first attribute.
/// </summary>
public class Node {
    public string name;
    public string val;

    public Node next;
    public Node root;

    public string GetValue(string _name)
    {
        Node n = this;
        // Returns the first matching attribute's value, or an empty string when none matches.
        while (n.next != null)
        {
            if (n.name == _name) return n.val;
            n = n.next;
        }
        return string.Empty;
    }
}
