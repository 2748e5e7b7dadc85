// One choice in the decorate window: which decoration (index) of which quest, its name, its price and whether it is already owned.
namespace Fentaza.Dreamscapes.DataBinding
{
    public class DecoratePreviewItemContext
    {
        public string Id;
        public int Index;
        public string ItemName;
        public int Price;
        public bool IsPurchased;
    }
}
