/*
 * Forwards credit data to the row's view. Awake must have fetched that view before
 * SetCreditViewData is called.
 */
using UnityEngine;

[RequireComponent(typeof(CreditLayoutElementView))]
public class CreditLayoutElementViewController : MonoBehaviour
{
    private CreditLayoutElementView creditLayoutElementView;
    private void Awake()
    {
        creditLayoutElementView = GetComponent<CreditLayoutElementView>();
    }

    public void SetCreditViewData(CreditViewData data)
    {
        creditLayoutElementView.SetCreditViewData(data);
    }
}
