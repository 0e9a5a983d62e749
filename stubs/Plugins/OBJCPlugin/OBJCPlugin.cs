// Stands in for the game's native bridge OBJCPlugin: no other app plays music, and a store exists (payments stay unpaid).
public static class OBJCPlugin
{
    public static bool IsMusicPlaying() { return false; }

    public static bool paymentsAvailable() { return true; }
}
