public enum FaceSubCategory
{
    Skin, Eyes, Nose, Mouth
}
