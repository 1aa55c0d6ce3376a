// The level editor scene (index 1), built in code.
public static class EditorScene
{
    public static void Build() { }
}
