/*
 * Reads simple XML one line at a time, treating each line as one element: Read takes the next line
 * and cuts off the tag name, and MoveToNextAttribute then pulls name="value" pairs from the rest
 * into Name and Value.
 */
using UnityEngine;

public class UXMLReader {

    public string Name;
    public string Value;

    string text;

    string[] lines;

    int curr_line;

    string cstr;
    string[] attributes;

    int curr_attr;

    public UXMLReader(string _text)
    {
        text = _text;
        curr_line = 0;

        lines = text.Split('\n');
    }

    public bool Read()
    {

            // The last split element is never read, so text must end in a newline for every line
            // to be read.
            if (curr_line >= lines.Length-1) { return false; }

            cstr = lines[curr_line];
            curr_line++;

            int k = cstr.IndexOf("<");
            // Skips the tag name: keeps text from the first space after "<" (or in a line without
            // "<"), or from ">" if there is none.
            int j = cstr.IndexOf(' ',k + 1);
            if (j == -1) { j = cstr.IndexOf(">"); }
            if (j != -1)
            {
                cstr = cstr.Substring(j);
            }

            return true;        

    }

    public bool MoveToNextAttribute()
    {

            int eq = cstr.IndexOf('=');
            if (eq == -1) { return false; }

            string past = cstr.Substring(eq + 1);

            cstr = cstr.TrimStart();
            // The name is everything before the first '=', once leading whitespace is trimmed.
            Name = cstr.Split('=')[0];
            cstr = past;
            int ind = cstr.IndexOf('"');
            if (ind == -1) { return false; }
            cstr = cstr.Substring(ind + 1);

            if (cstr.IndexOf('"') == -1) { return false; }
            string[] attr = cstr.Split('"');
            Value = attr[0];
            // Parsing resumes after the closing quote, so the next call finds the next pair.
            cstr = cstr.Substring(cstr.IndexOf('"') + 1);
            return true;
        
    }
}
