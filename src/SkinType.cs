/// <summary>
/// The kinds of skin the skin menus and the store deal with.
/// </summary>
public enum SkinType {TRUNK, BUD, BOBBLE, COLLECTIBLE}
