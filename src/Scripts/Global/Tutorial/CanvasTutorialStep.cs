// The match-three tutorial overlay: shows one tutorial step (masks and graphics of its TutorialData) and hides it; the drawing is the environment tutorial view's.
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Tutorial;

public class CanvasTutorialStep : EnvironmentTutorialView
{
    public void SetTutorial(TutorialData tutorialData)
    {
        SetView(tutorialData);
        Show();
    }

    public void HideTutorial()
    {
        Hide();
    }
}
