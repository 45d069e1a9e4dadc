/*
 * Holds one level's unlocked flag and star count, and converts them to and from a saved form.
 */
using System.Collections.Generic;

/// <summary>
/// 关卡状态
/// </summary>
[System.Serializable]
public class CheckPointAttribute
{
    public bool isUnlock;
    public int star;

    #region []构造方法
    public CheckPointAttribute() { }
    public CheckPointAttribute(string[] str)
    {
        // Uses bool.Parse, so this overload needs "true" or "false" (any case), not the "1"/"0"
        // used by the string overload.
        this.isUnlock = bool.Parse(str[0]);
        this.star = int.Parse(str[1]);
    }
    public CheckPointAttribute(Dictionary<string, object> iSaveDictionary)
    {
        if (iSaveDictionary != null)
        {
            // Keys are the integer values of BUILDING members turned into strings. A missing or
            // null entry leaves the default of false or 0 stars.
            if (iSaveDictionary.ContainsKey(((int)BUILDING.CPSType).ToString())
                && iSaveDictionary[((int)BUILDING.CPSType).ToString()] != null)
            {
                // Only the text "1" counts as unlocked; any other value means locked.
                if (iSaveDictionary[((int)BUILDING.CPSType).ToString()].ToString() == "1")
                {
                    this.isUnlock = true;
                }
                else
                {
                    this.isUnlock = false;
                }
            }
            if (iSaveDictionary.ContainsKey(((int)BUILDING.CPStar).ToString())
                && iSaveDictionary[((int)BUILDING.CPStar).ToString()] != null)
            {
                this.star = int.Parse(iSaveDictionary[((int)BUILDING.CPStar).ToString()].ToString());
            }
        }
    }

    public CheckPointAttribute(string iSaveDictionary)
    {
        if (iSaveDictionary != null)
        {
            // Reads the ConvertToSavedDictionary format, for example "1,3" gives unlocked with 3
            // stars. A null string leaves the defaults, and the string needs at least two parts.
            string[] temp = iSaveDictionary.Split(',');
            this.isUnlock = (temp[0] == "1") ? true : false;
            this.star = int.Parse((temp[1]));
        }
    }
    #endregion

    #region []其他
    public string ConvertToSavedDictionary()
    {
        string str = string.Empty;
        if (this.isUnlock)
        {
            // Writes "unlock,star", for example unlocked with 2 stars gives "1,2", which the
            // string constructor reads back.
            str += "1,";
        }
        else
        {
            str += "0,";
        }
        str += this.star.ToString();
        return str;
    }
    #endregion
}
