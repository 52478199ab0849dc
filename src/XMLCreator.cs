/*
 * Converts a table of rows between a file and ArrayLists, keeping the last failure message in the
 * static error field. CreatexML writes row 0 as attribute names and each later row as one element.
 * ParseXML loads a Resources asset back into the same shape: a header list of attribute names
 * followed by one value list per element.
 */
using UnityEngine;
using System.Collections;

public class XMLCreator : MonoBehaviour {


	/// <summary>
	/// Cleared on success; after a failure it holds the exception message.
	/// </summary>
	public static string error;
	public static string info;
    
    public static void CreatexML(string filepath, ArrayList row) {
        try
        {
            // One element per line, as UXMLReader reads it, inside one root element so XmlTextReader
            // reads it too; the closing newline lets the last line be read.
            ArrayList names = (ArrayList)row[0];
            System.Text.StringBuilder text = new System.Text.StringBuilder("<table>\n");
            for (int i = 1; i < row.Count; i++)
            {
                ArrayList data = (ArrayList)row[i];
                text.Append("<row");
                for (int j = 0; j < names.Count; j++)
                {
                    // Missing cells are written as empty values; for example, names {a, b} with
                    // data {1} give <row a="1" b="" />.
                    text.Append(" " + names[j] + "=\"" + (j < data.Count ? data[j] : string.Empty) + "\"");
                }
                text.Append(" />\n");
            }
            text.Append("</table>\n");
            System.IO.File.WriteAllText(filepath, text.ToString());

            error = string.Empty;
            info = string.Empty;
        }
        catch (System.Exception ex)
        {
            Debug.Log("ERROR! " + ex.Message);
            error = ex.Message;
            info = string.Empty;
        }
	}

    public static ArrayList ParseXML(string filepath)
    {
        try
        {
            XMLHelper reader = new XMLHelper();
            // ReadXMLByHand loads through Resources.Load, so filepath here is taken as a Resources
            // path.
            reader.ReadXMLByHand(filepath, true);

            ArrayList rows = new ArrayList();

            ArrayList attribs = new ArrayList();
            int attrCount = 0;

            for (int i = 0; i < reader.nodesCount; i++)
            {
                Node n = reader.GetNode(i);

                if (i == 0)
                {

                    // The first element's attribute names become the header row.
                    n = n.root;
                    while (n.next != null)
                    {
                        attribs.Add(n.name);
                        n = n.next;
                        attrCount++;
                    }
                    n = n.root;
                    rows.Add(attribs);
                }

                ArrayList data = new ArrayList();
                // Values are taken by position, so each element must list its attributes in the
                // header's order.
                while (n.next != null)
                {
                    data.Add(n.val);

                    n = n.next;
                }

                rows.Add(data);
            }

            error = string.Empty;
            info = string.Empty;

            reader = null;
            System.GC.Collect();

            return rows;

        }
        catch (System.Exception ex)
        {
            Debug.Log("EXCEPTION  " + ex);
            error = ex.Message;
            info = string.Empty;

            // On failure an empty list is returned rather than null.
            return new ArrayList();
        }
    }
    
    
}
