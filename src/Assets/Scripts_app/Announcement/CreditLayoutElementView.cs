/*
 * One credit row that copies a CreditViewData's title and content into its two text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditLayoutElementView : MonoBehaviour, IResetAble
{
    public Text textTitle;
    public Text textContent;

    public void Reset()
    {
        
    }

    public void SetCreditViewData(CreditViewData data)
    {
        textTitle.text = data.creditTitle;
        textContent.text = data.creditContent;
    }
}
