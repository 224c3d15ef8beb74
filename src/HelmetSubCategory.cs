public enum HelmetSubCategory
{
    Helmet, HelmetAttachment
}
