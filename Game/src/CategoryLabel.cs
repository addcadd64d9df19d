/// <summary>
/// Shop and backpack tabs for dress categories; all is the tab that lists every dress.
/// </summary>
public enum CategoryLabel {
    None,
    all,
    ear,
    eye,
    faceBelow,
    faceMiddle,
    faceUp,
    face,
    hair,
    rahmen,
    hairOrnament,
}
