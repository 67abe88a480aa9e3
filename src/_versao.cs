/// <summary>
/// The game's version text, shown by the about screen and after the label in the race HUD.
/// </summary>
public class _versao
{
    public static string versao = "1.0";
}
