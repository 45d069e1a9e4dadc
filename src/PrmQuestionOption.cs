/*
 * Represents one answer option of a question bar. Its setters push the selected state and the text
 * straight into the dot renderer and the text mesh. A click reports this option's index and
 * current selection to the parent bar.
 */
using UnityEngine;

public class PrmQuestionOption : MonoBehaviour
{
    public int index = 0;
    bool _isSelect = false;
    public bool isSelect
    {
        set 
        {
            _isSelect = value;
            selectDot.renderer.enabled = _isSelect;
        }
        get
        {
            return _isSelect;
        }
    }
    public Transform selectDot;
    string _optionStr = string.Empty;
    public string optionStr 
    {
        set
        {
            _optionStr = value;
            optionText.text = _optionStr;
        }
        get
        {
            return _optionStr;
        }
    }
    public TextMesh optionText;
    PrmQuestionBar parentBar;
    public tk2dUIItem selectBtn;

    void OnEnable()
    {
        selectBtn.OnClick += BtnClick;
    }
    void OnDisable()
    {
        selectBtn.OnClick -= BtnClick;
    }
   
    /// <summary>
    /// Must run before the first click, because BtnClick calls parentBar without a null check.
    /// </summary>
    public void SetParentBar(PrmQuestionBar tmpBar)
    {
        parentBar = tmpBar;
    }

    void BtnClick()
    {
        parentBar.BtnClick(index,isSelect);

    }
}
