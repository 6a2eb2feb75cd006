/// <summary>
/// This class controls the clothing (i.e. shirt / dress) selection view in Dress Up mode
/// </summary>
public class ClothingCustomizationView : CustomizationSelectionView
{
}
