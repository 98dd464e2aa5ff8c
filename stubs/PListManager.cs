// Stand-in for PListManager, the plist reader: the parsing is handed on to plist-cil; dictionaries become
// Hashtables, arrays ArrayLists, and strings, numbers and bools plain values.
using System.Collections;
using System.Linq;
using System.Text;
using Claunia.PropertyList;

public static class PListManager
{
    public static bool LoadPlistFromText(string text, ref Hashtable plist)
    {
        var root = PropertyListParser.Parse(Encoding.UTF8.GetBytes(text)) as NSDictionary;
        if (root == null) return false;
        plist = (Hashtable)Convert(root);
        return true;
    }

    static object Convert(NSObject value)
    {
        var dictionary = value as NSDictionary;
        if (dictionary != null)
        {
            var table = new Hashtable();
            foreach (var pair in dictionary) table[pair.Key] = Convert(pair.Value);
            return table;
        }
        var array = value as NSArray;
        if (array != null) return new ArrayList(array.Select(Convert).ToList());
        var number = value as NSNumber;
        if (number != null) return number.isBoolean() ? number.ToBool() : number.isInteger() ? (object)number.ToInt() : number.ToDouble();
        return value.ToObject();
    }
}
