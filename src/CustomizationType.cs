public enum CustomizationType
{
    Helmet, HelmetAttachment, Eyes, Nose, Mouth
}
