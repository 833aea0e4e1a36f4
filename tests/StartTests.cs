/*
 * Start-up tests in which the cover panel goes away after a few seconds and a new game shows an
 * empty wallet, store 1 ready to tap, prices on the locked stores, looping music and the tutorial
 * greeting. The clock is read locally, and the second test points the game at a local server whose
 * replies carry no time.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameShowsMainMenuStoresAndTutorialOnLocalTime()
    {
        using var game = new Game();
        string output = game.Run("wait 1\nshow UICoverPanel\nwait 3\nshow UICoverPanel\nshow");
        Game.NoException(output);
        // CoverEnd is logged after the first second and before the fourth.
        Assert.DoesNotContain("CoverEnd", Game.Block(output, "wait 1"));
        Assert.Contains("CoverEnd", Game.Block(output, "wait 3"));
        Assert.True(Game.Listed(Game.Block(output, "show UICoverPanel"), "Canvas/UICoverPanel"));
        // An empty block means the cover panel no longer exists.
        Assert.Equal("", Game.Block(output, "show UICoverPanel", 2));
        Assert.DoesNotContain("WELCOME BACK", output);
        string menu = Game.Block(output, "show");
        Assert.Equal("$ 0", Game.Shown(menu, "/Txt_Coin"));
        Assert.Equal("Juice Bar", Game.Shown(menu, "/1/_Txt_StoreName/Txt_StoreName"));
        Assert.Equal("1", Game.Shown(menu, "/1/_Txt_LevelNow/Txt_LevelNow"));
        Assert.True(Game.Listed(menu, "/1/_Btn_ClickStart/Btn_ClickStart", clickable: true));
        for (int id = 2; id <= 10; id++)
            Assert.NotNull(Game.Shown(menu, "/" + id + "/_Txt_Unlock/Txt_Unlock"));
        Assert.Equal("$ 4M", Game.Shown(menu, "/6/_Txt_Unlock/Txt_Unlock"));
        Assert.Equal("$ 120B", Game.Shown(menu, "/10/_Txt_Unlock/Txt_Unlock"));
        Assert.Contains("[Audio] play fud (loop)", output);
        Assert.StartsWith("Welcome", Game.Shown(menu, "/TxtMessage"));
        // The start-up log prints the local day in month/day/year form.
        Assert.Contains("nowTime:" + DateTime.Now.ToString("MM/dd/yyyy"), output);
    }

    [Fact]
    public void StartsOnLocalTimeWhenTheTimeReplyHoldsNoTime()
    {
        // One reply is an HTML page with no time and the other a 204 with no body, and with either
        // one the game must still start with $ 0.
        foreach (string reply in new[] { "200 OK\r\nContent-Type: text/html\r\nContent-Length: 13\r\n\r\n<html></html>",
            "204 No Content\r\n\r\n" })
        {
            using var game = new Game();
            string output = game.Run("wait 4\nshow Txt_Coin", Reply(reply));
            Game.NoException(output);
            Assert.Contains("CoverEnd", output);
            Assert.Equal("$ 0", Game.Shown(Game.Block(output, "show Txt_Coin"), "Txt_Coin"));
        }
    }

    /// <summary>A proxy on this machine that answers every request with the status and the rest given.</summary>
    static string Reply(string statusAndRest)
    {
        // Port 0 lets the system choose a free port, which is read back below to build the URL.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        new Thread(() =>
        {
            // Serves one connection after another on a background thread, so the thread ends with
            // the test process.
            while (true)
            {
                using var client = listener.AcceptTcpClient();
                var stream = client.GetStream();
                var request = new StreamReader(stream, Encoding.ASCII);
                // Reads request lines up to the blank line that ends the headers, then writes the
                // canned reply, and the using statement closes the connection.
                while (!string.IsNullOrEmpty(request.ReadLine())) { }
                var bytes = Encoding.ASCII.GetBytes("HTTP/1.1 " + statusAndRest);
                stream.Write(bytes, 0, bytes.Length);
            }
        }) { IsBackground = true }.Start();
        return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
    }
}
