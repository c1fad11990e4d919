/*
 * Reads the manager's commands from standard input one line at a time, splits each into a command
 * word and a parameter, and hands them to the abstract brain methods that a subclass supplies.
 * START and RECTSTART set the board size before brain_init, and INFO fills the time fields. TURN,
 * BOARD and BEGIN pass stones to the brain and then call brain_turn. A bad number prints an ERROR
 * line and the loop goes on to the next command.
 */
using System;

/// <summary>
/// The Gomocup protocol: reads the manager's commands from standard input, one a line,
/// and hands them to the brain, which answers on standard output.
/// </summary>
internal abstract class GomocupInterface
{
    /// <summary>
    /// Set by START (square) or RECTSTART just before brain_init, so brain_init can size its board
    /// from them.
    /// </summary>
    public int width, height;

    /// <summary>
    /// These defaults stay until INFO overwrites them, and nothing here enforces them.
    /// </summary>
    public int info_timeout_turn = 30000;

    public int info_timeout_match = 1000000000;

    public int info_time_left = 1000000000;

    public abstract void brain_init();

    public abstract void brain_restart();

    public abstract void brain_turn();

    public abstract void brain_my(int x, int y);

    public abstract void brain_opponents(int x, int y);

    public abstract void brain_block(int x, int y);

    /// <summary>
    /// Returns 0 when the stone was taken back
    /// </summary>
    public abstract int brain_takeback(int x, int y);

    public abstract void brain_end();

    public abstract void brain_eval(int x, int y);

    public abstract string brain_about { get; }

    protected void do_mymove(int x, int y)
    {
        // The stone is recorded before the move is printed, so the brain's own board already holds
        // the move it announces.
        brain_my(x, y);
        Console.WriteLine("{0},{1}", x, y);
    }

    private static void Main()
    {
        new GomocupEngine().Run();
    }

    /// <summary>
    /// Runs the commands until END or the end of input, then ends the process, also while the brain is thinking
    /// </summary>
    private void Run()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The split count of 2 keeps everything after the first space as one parameter, for
            // example "INFO timeout_turn 5000" gives "INFO" and "timeout_turn 5000". An empty line
            // gives an empty command, which Execute ignores.
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string command = words[0].ToUpperInvariant();
            string parameter = words.Length > 1 ? words[1].Trim() : "";
            // END is handled here rather than in Execute because only this loop can break.
            if (command == "END")
            {
                brain_end();
                break;
            }
            // Only FormatException is caught, so for example "TURN 7" prints an ERROR line and the
            // next command is still read.
            try
            {
                Execute(command, parameter);
            }
            catch (FormatException)
            {
                Console.WriteLine("ERROR bad parameter: " + line);
            }
        }
        Environment.Exit(0);
    }

    private void Execute(string command, string parameter)
    {
        int[] numbers;
        switch (command)
        {
            case "":
                break;
            case "START":
                // For example, "START 15" gives a 15 by 15 board.
                width = height = int.Parse(parameter);
                brain_init();
                break;
            case "RECTSTART":
                numbers = Parse(parameter, 2);
                width = numbers[0];
                height = numbers[1];
                brain_init();
                break;
            case "RESTART":
                brain_restart();
                break;
            case "BEGIN":
                brain_turn();
                break;
            case "TURN":
                numbers = Parse(parameter, 2);
                // The opponent's stone is stored before brain_turn, so the move is chosen on the
                // updated board.
                brain_opponents(numbers[0], numbers[1]);
                brain_turn();
                break;
            case "BOARD":
                ReadBoard();
                brain_turn();
                break;
            case "TAKEBACK":
                numbers = Parse(parameter, 2);
                Console.WriteLine(brain_takeback(numbers[0], numbers[1]) == 0 ? "OK" : "ERROR");
                break;
            case "INFO":
                SetInfo(parameter);
                break;
            case "ABOUT":
                Console.WriteLine(brain_about);
                break;
            default:
                Console.WriteLine("UNKNOWN command " + command);
                break;
        }
    }

    /// <summary>
    /// Reads the lines x,y,field up to DONE: field 1 is the brain's stone, 2 the opponent's, 3 a blocked square
    /// </summary>
    private void ReadBoard()
    {
        string line;
        // The board lines come from the same input. Reading stops at DONE in any letter case or at
        // end of input, and brain_turn runs afterwards in both cases.
        while ((line = Console.ReadLine()) != null && line.Trim().ToUpperInvariant() != "DONE")
        {
            if (line.Trim().Length == 0)
                continue;
            try
            {
                int[] numbers = Parse(line, 3);
                // A field other than 1, 2 or 3 is skipped, and a bad line only prints ERROR
                // without ending the board.
                if (numbers[2] == 1)
                    brain_my(numbers[0], numbers[1]);
                else if (numbers[2] == 2)
                    brain_opponents(numbers[0], numbers[1]);
                else if (numbers[2] == 3)
                    brain_block(numbers[0], numbers[1]);
            }
            catch (FormatException)
            {
                Console.WriteLine("ERROR bad line: " + line);
            }
        }
    }

    private void SetInfo(string parameter)
    {
        // An unknown key gets no reply. A missing value makes int.Parse("") throw, and Run reports
        // that as a bad parameter.
        string[] words = parameter.Split(new[] { ' ' }, 2);
        string value = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0].ToLowerInvariant())
        {
            case "timeout_turn":
                info_timeout_turn = int.Parse(value);
                break;
            case "timeout_match":
                info_timeout_match = int.Parse(value);
                break;
            case "time_left":
                info_time_left = int.Parse(value);
                break;
            case "evaluate":
                int[] numbers = Parse(value, 2);
                brain_eval(numbers[0], numbers[1]);
                break;
        }
    }

    /// <summary>
    /// Splits "x,y" (or "x,y,field") into its numbers; throws FormatException when one is missing or not a number
    /// </summary>
    private static int[] Parse(string parameter, int count)
    {
        string[] parts = parameter.Split(',');
        // The count check rejects "3,4,1" where two numbers are expected. int.Parse itself accepts
        // spaces around each number, as in " 3, 4".
        if (parts.Length != count)
            throw new FormatException();
        return Array.ConvertAll(parts, int.Parse);
    }
}
