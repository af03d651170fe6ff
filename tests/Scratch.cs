using Xunit;
public class Scratch
{
    [Fact]
    public void Debug()
    {
        if (!System.IO.File.Exists("/tmp/cmds.txt")) return;
        var log = new System.Text.StringBuilder();
        Game.Start(int.Parse(System.Environment.GetEnvironmentVariable("SEED") ?? "1"));
        foreach (var line in System.IO.File.ReadAllLines("/tmp/setup.txt"))
        { var kv = line.Split('='); if (kv.Length == 2) typeof(ScoreManager).GetField(kv[0]).SetValue(null, int.Parse(kv[1])); }
        foreach (var c in System.IO.File.ReadAllLines("/tmp/cmds.txt"))
        { try { log.AppendLine("> " + c); if (c == "dialog") log.AppendLine("dialog: " + string.Join(" / ", Game.Dialogue())); else log.Append(Play.Host.Execute(c)); } catch (System.Exception e) { log.AppendLine(e.ToString()); } }
        System.IO.File.WriteAllText("/tmp/scratch.txt", log.ToString());
    }
}
