/*
 * Runs the engine executable as a child process, sends it protocol commands on standard input and
 * checks its replies on standard output line by line. Each test builds its own Brain, so no board
 * state carries over between tests, and Dispose kills a process that is still running. Tests send
 * commands in batches before reading, so they rely on the engine answering in the order the
 * commands arrive. Read waits at most ten seconds per line and skips DEBUG lines, so assertions
 * see only protocol answers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// Runs the built brain under mono and speaks the Gomocup protocol to it, as a manager does
/// </summary>
internal sealed class Brain : IDisposable
{
    public readonly Process Process;

    public Brain()
    {
        // The executable is looked up beside the test assembly, so the build must copy it into the
        // test output directory.
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pbrain-MonkeyGomoku.exe");
        // The path is quoted so that a base directory containing spaces reaches mono as a single
        // argument.
        Process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"")
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        });
    }

    /// <summary>
    /// Every line is terminated with CR LF, and the whole batch is flushed once so the engine has
    /// it before the test blocks in Read.
    /// </summary>
    public void Send(params string[] lines)
    {
        foreach (string line in lines)
            Process.StandardInput.Write(line + "\r\n");
        Process.StandardInput.Flush();
    }

    /// <summary>
    /// The brain's next line, DEBUG lines passed over
    /// </summary>
    public string Read()
    {
        while (true)
        {
            // The ten-second Wait turns a hung engine into a failed assertion instead of a test
            // that never ends; a null result (end of stream) is returned rather than looped on.
            Task<string> line = Process.StandardOutput.ReadLineAsync();
            Assert.True(line.Wait(10000), "the brain did not answer");
            if (line.Result == null || !line.Result.StartsWith("DEBUG"))
                return line.Result;
        }
    }

    public void Dispose()
    {
        // Kill throws on a process that has already exited, which is the state the END test leaves
        // behind.
        if (!Process.HasExited)
            Process.Kill();
    }
}

public class BrainTests
{
    [Fact]
    public void Start_answers_ok_or_the_engines_error()
    {
        using (Brain brain = new Brain())
        {
            // Four commands give four replies in order: 3 is too small, 200 exceeds 100, x is not
            // a number, and lower-case start is accepted.
            brain.Send("START 3", "START 200", "START x", "start 15");
            Assert.Equal("ERROR size of the board", brain.Read());
            Assert.Equal("ERROR Maximal board size is 100", brain.Read());
            Assert.StartsWith("ERROR", brain.Read());
            Assert.Equal("OK", brain.Read());
        }
    }

    [Fact]
    public void Rectstart_board_opens_at_its_centre()
    {
        using (Brain brain = new Brain())
        {
            brain.Send("RECTSTART 20,15", "BEGIN");
            Assert.Equal("OK", brain.Read());
            // On a board 20 wide and 15 high, the centre is 20/2 = 10 and 15/2 = 7 by integer
            // division.
            Assert.Equal("10,7", brain.Read());
        }
    }

    [Fact]
    public void Begin_opens_at_the_centre_and_restart_empties_the_board()
    {
        using (Brain brain = new Brain())
        {
            brain.Send("START 15", "INFO timeout_turn 500", "BEGIN");
            Assert.Equal("OK", brain.Read());
            Assert.Equal("7,7", brain.Read());
            // RESTART keeps the 15 size but empties the board, so BEGIN again answers the centre.
            brain.Send("RESTART", "BEGIN");
            Assert.Equal("OK", brain.Read());
            Assert.Equal("7,7", brain.Read());
        }
    }

    [Fact]
    public void Turn_answers_a_free_square_within_the_turn_time()
    {
        using (Brain brain = new Brain())
        {
            brain.Send("START 15", "INFO timeout_turn 500");
            Assert.Equal("OK", brain.Read());
            Stopwatch watch = Stopwatch.StartNew();
            brain.Send("TURN 7,7");
            int[] move = brain.Read().Split(',').Select(int.Parse).ToArray();
            // The watch starts only after OK, so the 2000 ms bound gives slack over the 500 ms
            // turn time for scheduling only.
            Assert.InRange(watch.ElapsedMilliseconds, 0, 2000);
            Assert.NotEqual(new[] { 7, 7 }, move);
            Assert.InRange(move[0], 0, 14);
            Assert.InRange(move[1], 0, 14);
        }
    }

    /// <summary>
    /// Each stone is x,y,field, and moves lists every accepted answer. In the first case, own
    /// stones at 3..6 on row 3 make 2,3 or 7,3 a five. The fifth case occupies 2,3 with a field 3
    /// stone, which leaves only 7,3.
    /// </summary>
    [Theory]
    [InlineData("3,3,1 4,3,1 5,3,1 6,3,1 3,5,2 4,5,2 5,5,2 9,9,2", "2,3 7,3")] // completes its own four, not blocks a three
    [InlineData("3,3,2 4,3,2 5,3,2 6,3,2 7,3,1 3,6,1 4,6,1 5,6,1", "2,3")] // blocks the opponent's four, not makes its own
    [InlineData("5,5,2 6,5,2 7,5,2 5,8,1 9,10,1", "4,5 8,5")] // blocks an open three
    [InlineData("5,5,1 6,5,1 7,6,1 7,7,1 1,1,2 12,12,2 1,12,2 12,1,2", "7,5")] // plays a double three
    [InlineData("3,3,1 4,3,1 5,3,1 6,3,1 2,3,3 3,5,2 4,5,2 5,5,2 9,9,2", "7,3")] // a field 3 stone takes its square
    [InlineData("5,5,1 6,5,1 7,6,1 7,7,1 3,10,2 5,10,2 6,10,2 7,10,3", "7,5")] // a field 3 stone beside three of the opponent's
    [InlineData("5,5,1 6,5,1 7,6,1 7,7,1 0,0,1 1,0,2 2,0,2 3,0,2 10,13,1 11,13,1 12,13,1 13,13,3", "7,5")] // a field 3 stone beside its own three keeps the corner stone on the board
    public void Board_answers_the_move_the_position_needs(string stones, string moves)
    {
        using (Brain brain = new Brain())
        {
            // The OK read next answers START. BOARD and DONE get no OK; DONE is answered by the
            // engine's move.
            brain.Send("START 15", "INFO timeout_turn 1000", "BOARD");
            brain.Send(stones.Split(' '));
            brain.Send("DONE");
            Assert.Equal("OK", brain.Read());
            Assert.Contains(brain.Read(), moves.Split(' '));
        }
    }

    [Fact]
    public void Takeback_answers_ok_for_a_stone_and_error_for_an_empty_square()
    {
        using (Brain brain = new Brain())
        {
            brain.Send("START 15", "INFO timeout_turn 500", "BEGIN");
            Assert.Equal("OK", brain.Read());
            Assert.Equal("7,7", brain.Read());
            // The first TAKEBACK removes the stone (OK), the second finds the square empty
            // (ERROR), and BEGIN on the emptied board answers the centre again.
            brain.Send("TAKEBACK 7,7", "TAKEBACK 7,7", "BEGIN");
            Assert.Equal("OK", brain.Read());
            Assert.Equal("ERROR", brain.Read());
            Assert.Equal("7,7", brain.Read());
        }
    }

    [Theory]
    [InlineData("timeout_turn 500", 0, 1500)]
    [InlineData("timeout_turn 3000", 2900, 5000)]
    [InlineData("timeout_match 10000", 0, 1500)]
    [InlineData("time_left 2500", 0, 1500)]
    public void Info_sets_the_time_the_engine_thinks(string info, int least, int most)
    {
        using (Brain brain = new Brain())
        {
            brain.Send("START 15", "INFO " + info);
            Assert.Equal("OK", brain.Read());
            Stopwatch watch = Stopwatch.StartNew();
            brain.Send("TURN 7,7");
            Assert.Matches(@"^\d+,\d+$", brain.Read());
            Assert.InRange(watch.ElapsedMilliseconds, least, most);
        }
    }

    [Fact]
    public void About_names_the_brain()
    {
        using (Brain brain = new Brain())
        {
            brain.Send("ABOUT");
            Assert.Equal("name=\"Monkey Gomoku\", author=\"ValnoVan\", version=\"1.1\", country=\"China\"", brain.Read());
        }
    }

    [Fact]
    public void End_ends_the_process_while_the_engine_thinks()
    {
        using (Brain brain = new Brain())
        {
            // No turn time is set, so END arrives while the engine thinks under its default limit.
            brain.Send("START 15", "TURN 7,7");
            Assert.Equal("OK", brain.Read());
            brain.Send("END");
            Assert.True(brain.Process.WaitForExit(5000), "the brain still runs");
        }
    }

    [Fact]
    public void Unknown_commands_and_bad_moves_are_answered_and_the_loop_goes_on()
    {
        using (Brain brain = new Brain())
        {
            // The empty line and INFO rule 1 get no reply. This leaves five answers: OK, UNKNOWN
            // for FOO, two ERRORs for the malformed TURNs, and a move.
            brain.Send("START 15", "INFO timeout_turn 300", "", "INFO rule 1", "FOO", "TURN 5", "TURN a,b", "TURN 7,7");
            Assert.Equal("OK", brain.Read());
            Assert.StartsWith("UNKNOWN", brain.Read());
            Assert.StartsWith("ERROR", brain.Read());
            Assert.StartsWith("ERROR", brain.Read());
            Assert.Matches(@"^\d+,\d+$", brain.Read());
            // 7,7 is now taken by the first TURN, so the repeat is rejected with the exact text
            // shown.
            brain.Send("TURN 7,7");
            Assert.Equal("ERROR opponents's move [7,7]", brain.Read());
        }
    }
}
