// The host's Onboarding scene: the first run's mission (OnboardingManager's timeline and its boss).
public static partial class Scenes
{
    static bool BuildOnboarding()
    {
        return true;
    }
}
