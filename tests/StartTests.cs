/*
 * Runs the whole program as a console session: typed commands come in on standard input, Main
 * opens scene 2, and the printed screen is searched for the wave, enemies, logged sounds, a
 * refused click, the help text shown for the unknown "jump" and the player's position.
 */
using System;
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void TypedCommandsPlayTheGameAndTheScreenShowsWhatChanged()
    {
        Play.NewRun(Play.Folder());
        var output = new StringWriter();
        Console.SetOut(output);
        Console.SetIn(new StringReader("wait 3\naim 1 0\nwait 1\nclick btnRestart\njump\nhold W\nwait 1\n"));
        try
        {
            Program.Main(new[] { "2" });
        }
        finally
        {
            // Standard output is put back even if Main throws, so later output stays out of the
            // StringWriter.
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        }
        string screen = output.ToString();
        Assert.Contains("txtWaveCount: \"1\"", screen);
        Assert.Contains("Enemies: Enemy (", screen);
        Assert.Contains("> Sound: event:/SFX/Player/Player_Shoot", screen);
        Assert.Contains("(btnRestart is not on screen or not enabled)", screen);
        Assert.Contains("commands: move X Y", screen);
        Assert.Contains("Player: at (0.00, 2.00)", screen);
        Assert.Contains("> Play Games: saved game", screen);
    }
}
