/// <summary>
/// Run state kept across scenes: the loading screen resets it for a new run, the play scene reads
/// and writes it, and the score screen shows it.
/// </summary>
public class permanentVariables
{
    private static permanentVariables instance = null;

    public int distance;
    public int nuts;
    public int total;
    /// <summary>
    /// Index into the play scene's car list: the saved car + 1, so 0 is the starting car.
    /// </summary>
    public int chooseCar;
    public bool showIntro = true;

    public static permanentVariables GetInstance()
    {
        if (instance == null)
        {
            instance = new permanentVariables();
        }
        return instance;
    }

    /// <summary>
    /// A new run: nothing counted yet, the saved car and the intro.
    /// </summary>
    public void resetVariables()
    {
        distance = 0;
        nuts = 0;
        total = 0;
        chooseCar = SGamePackageSaveNew.GetInstance().car + 1;
        showIntro = true;
    }

    /// <summary>
    /// Continue after a game over: distance and nuts stay, so the reloaded scene goes on from
    /// them, and the intro is skipped.
    /// </summary>
    public void restartLevel()
    {
        showIntro = false;
    }
}
