/*
 * A title and content pair for one credit row. It is marked both for DataContract serialization
 * and for Unity's serializer.
 */
using System.Runtime.Serialization;

[DataContract]
[System.Serializable]
public class CreditViewData
{
    [DataMember]
	public string creditTitle;
    [DataMember]
    public string creditContent;

    public CreditViewData(string creditTitle, string creditContent)
    {
        this.creditTitle = creditTitle;
        this.creditContent = creditContent;
    }
}
