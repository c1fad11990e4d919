/*
 * Plays Gomoku under the Gomocup protocol. The brain_* overrides keep the real position in board,
 * where 0 is empty, 1 is our stone, 2 is the opponent's and 3 is a blocked cell. brain_turn starts
 * StartCalculation on its own thread with a time budget for the move. That thread copies board
 * into the scratch ABBoard and runs quick tactical checks in order: win now, block a five, win by
 * continuous fours (VCF), answer opponent live threes, and make a double three; any check that
 * finds a move plays it through ReturnAnswer. If none does, an iterative-deepening alpha-beta
 * search over ABRankingList runs until the time check plays Best, and VCF failures are kept per
 * side in VCFTable, keyed by the whole board as a string, until brain_restart clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections;
using System.Diagnostics;

internal class GomocupEngine : GomocupInterface
{
    /// <summary>
    /// Caps width and height in brain_init and sizes both arrays; MakeVCF and DefendVCF also pass
    /// it to VCF as the depth limit.
    /// </summary>
    private const int MAX_BOARD = 100;

    /// <summary>
    /// Real position as reported by the manager, indexed [x, y]; only the width × height corner is
    /// used, and the search never writes here.
    /// </summary>
    private int[,] board = new int[MAX_BOARD, MAX_BOARD];

    /// <summary>
    /// Scratch copy of board that all searches write into; CopyABBoard resets it from board, and
    /// each tentative stone is cleared again after the evaluation that needed it.
    /// </summary>
    private int[,] ABBoard = new int[MAX_BOARD, MAX_BOARD];

    /// <summary>
    /// Root moves for Search as PointAndMark, in the order they are tried; Search replaces it with
    /// a score-sorted list after each depth, and DefendLiveThree or DefendVCF can replace it with a
    /// restricted list of replies.
    /// </summary>
    private ArrayList ABRankingList = new ArrayList();

    /// <summary>
    /// Empty cells within three steps of any occupied cell at the start of the turn; used only to
    /// seed ABRankingList.
    /// </summary>
    private ArrayList ValidPoints = new ArrayList();

    /// <summary>
    /// Positions where VCF has already failed, indexed by the attacking side (1 or 2; slot 0 is not
    /// used); keys come from AddABBoardToHashTable and values are the stone count at turn start.
    /// </summary>
    private Hashtable[] VCFTable = { new Hashtable(), new Hashtable(), new Hashtable() };

    private Hashtable VCTHashTable = new Hashtable();

    /// <summary>
    /// Best root move of the current Search pass, which is what gets played when time runs out; it
    /// changes only when a move beats every earlier one in the same pass.
    /// </summary>
    private PointAndMark Best = new PointAndMark();

    /// <summary>
    /// Last depth Search finished, shown in the debug line; it is -1 while the depth-0 pass runs.
    /// </summary>
    private int BestDepth = 0;

    private int DynamicMark = 0;

    /// <summary>
    /// Empty cells next to stones, kept in step with ABBoard inside alpha_beta:
    /// RenewDynamicValidPoints adds the neighbours of each stone placed, and callers restore a
    /// saved copy on undo.
    /// </summary>
    private ArrayList DynamicValidPoints = new ArrayList();

    /// <summary>
    /// Millisecond budget for this move, compared with watch inside alpha_beta.
    /// </summary>
    private int TimeSetting = 0;

    /// <summary>
    /// Occupied-cell count at turn start, blocked cells included; stored as the value of each
    /// VCFTable entry.
    /// </summary>
    private int ChessmanNumber = 0;

    /// <summary>
    /// Restarted in brain_turn, so its elapsed time covers only the current move.
    /// </summary>
    private Stopwatch watch = new Stopwatch();

    /// <summary>
    /// Board coordinate; the lists in this class compare points by their X and Y values, not by
    /// reference.
    /// </summary>
    private class Point
    {
        public int X { get; set; }
        public int Y { get; set; }
        public Point(int x, int y)
        {
            this.X = x; this.Y = y;
        }
    }

    /// <summary>
    /// Evaluation split by side: MyMark sums the scores of our stones and OpponentMark those of
    /// opponent stones, which EvaluateFunction already makes negative.
    /// </summary>
    private class Mark
    {
        public int MyMark { get; set; }
        public int OpponentMark { get; set; }
        public Mark(int myMark,int opponentMark)
        {
            MyMark = myMark; OpponentMark = opponentMark;
        }
        public Mark()
        {
            MyMark = 0; OpponentMark = 0;
        }
        /// <summary>
        /// Net score for the maximising side; a plain sum works because OpponentMark is already
        /// negative, e.g. 30 and -22 give 8.
        /// </summary>
        internal int abs()
        {
            return MyMark + OpponentMark;
        }
    }

    /// <summary>
    /// A candidate cell with its score; the default constructor gives location (0, 0) and mark 0.
    /// </summary>
    private class PointAndMark
    {
        public int AbsMark { get; set; }
        public Point Location { get; set; }
        public PointAndMark(int absMark, Point location)
        {
           AbsMark = absMark; Location = location;
        }
        public PointAndMark()
        {
            AbsMark = 0; Location = new Point(0, 0);
        }
    }

    #region "Gomoku API"

    /// <summary>
    /// Thread running StartCalculation for the current turn; ReturnAnswer aborts it after sending
    /// the move.
    /// </summary>
    public Thread Calculation;

    /// <summary>
    /// Replies OK only when each side of the board is from 5 to MAX_BOARD; an ERROR reply changes
    /// nothing else.
    /// </summary>
    public override void brain_init()
    {
        if (width < 5 || height < 5)
        {
            Console.WriteLine("ERROR size of the board");
            return;
        }
        if (width > MAX_BOARD || height > MAX_BOARD)
        {
            Console.WriteLine("ERROR Maximal board size is " + MAX_BOARD);
            return;
        }
        Console.WriteLine("OK");
    }

    /// <summary>
    /// Empties the real board and drops the VCF results of both sides, because those stored
    /// positions come from the previous game.
    /// </summary>
    public override void brain_restart()
    {
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
                board[x, y] = 0;
        VCFTable[1].Clear();
        VCFTable[2].Clear();
        Console.WriteLine("OK");
    }


    /// <summary>
    /// True only for an empty cell on the board, so the move handlers below reject off-board and
    /// already taken coordinates.
    /// </summary>
    private bool isFree(int x,int y)
    {
        return x >= 0 && y >= 0 && x < width && y < height && board[x, y] == 0;
    }
    /// <summary>
    /// Our own moves from the manager are stored as 1; an occupied or off-board cell is reported
    /// instead of stored.
    /// </summary>
    public override void brain_my(int x, int y)
    {
        if (isFree(x, y))
        {
            board[x, y] = 1;
        }
        else
        {
            Console.WriteLine("ERROR my move [{0},{1}]", x, y);
        }
    }

    /// <summary>
    /// Opponent moves are stored as 2 under the same rule.
    /// </summary>
    public override void brain_opponents(int x, int y)
    {
        if (isFree(x, y))
        {
            board[x, y] = 2;
        }
        else
        {
            Console.WriteLine("ERROR opponents's move [{0},{1}]", x, y);
        }
    }

    /// <summary>
    /// Blocked cells (3) count as occupied for candidate lists and VCF keys but are neither side's
    /// stone in the line checks.
    /// </summary>
    public override void brain_block(int x, int y)
    {
        if (isFree(x, y))
        {
            board[x, y] = 3;
        }
        else
        {
            Console.WriteLine("ERROR winning move [{0},{1}]", x, y);
        }
    }

    /// <summary>
    /// Clears any occupied cell on the board and answers 0; an empty or off-board cell answers 2
    /// and changes nothing.
    /// </summary>
    public override int brain_takeback(int x, int y)
    {
        if (x >= 0 && y >= 0 && x < width && y < height && board[x, y] != 0)
        {
            board[x, y] = 0;
            return 0;
        }
        return 2;
    }

    /// <summary>
    /// Returns at once; the move is printed later by the calculation thread through ReturnAnswer.
    /// </summary>
    public override void brain_turn()
    {
        // Budget is the smallest of the per-turn limit, a twentieth of the match time and a fifth
        // of the time left, minus 5 ms; e.g. turn 5000, match 180000 (9000) and left 60000 (12000)
        // give 4995.
        TimeSetting =Math.Min( Math.Min(info_timeout_turn, info_timeout_match / 20 ), info_time_left / 5) - 5;  //estimate the time limit
        // The stopwatch restarts before the thread starts, so the deadline counts from this call.
        watch.Restart();
        Calculation = new Thread(new ThreadStart(StartCalculation));
        Calculation.Start();
    }

     /// <summary>
     /// Chooses the move on the calculation thread; every way out goes through ReturnAnswer, since
     /// the deepening loop at the end has no other exit.
     /// </summary>
     private void StartCalculation()
    {
        ValidPoints.Clear();
        ABRankingList.Clear();
        // All later steps read and write only ABBoard, so it must mirror board before any of them
        // runs.
        CopyABBoard();

        // Taken once per turn and used as the value of every VCFTable entry added during it.
        ChessmanNumber = CountChessman();

        // Range 3 gives the root a wider set of moves than the range-1 list used inside the tree;
        // every entry starts at mark 0, so the first pass keeps this scan order.
        ValidPoints = GenerateValidPoint(3);
        foreach (Point p in ValidPoints)
        {
            ABRankingList.Add(new PointAndMark(0, p));
        }

        // An empty candidate list, as on a bare board, leads to the centre, e.g. (7, 7) on 15×15;
        // ReturnAnswer ends the thread, so nothing below runs.
        if (ValidPoints.Count == 0)
        {
            ReturnAnswer(width / 2, height / 2);                     //No valid point, take the middle point
        }

        // The order sets priority: winning now comes before blocking the opponent's five, which
        // comes before starting our own run of fours; each check that finds a move plays it and
        // ends the thread.
        MakeFive();
        DefendFour();
        MakeVCF();
        // True means the opponent has a live three, so no double three of our own is tried; if one
        // to three reply points were found, ABRankingList already holds only them.
        if (!DefendLiveThree())
        {
            // MakeVCT writes trial stones, so the scratch board is recopied before and after it.
            CopyABBoard();
            MakeVCT();
            CopyABBoard();
        }

        // Search rebuilds this list at the start of every depth anyway.
        DynamicValidPoints = GenerateValidPoint(1);
        int depth = 0;
        // Iterative deepening with no exit condition: depths 0, 1, 2, … run until the time check
        // in alpha_beta calls ReturnAnswer, which plays the best root move of the unfinished pass.
        while (true)
        {
            // Records the last depth fully searched before this one starts.
            BestDepth = depth -1;
            Search(depth);
            depth++;
        }
    }

    /// <summary>
    /// One root pass at the given depth: each move in ABRankingList is tried as our stone, scored
    /// by alpha_beta with the opponent to move, and inserted into a new list in descending score
    /// order that orders the next pass.
    /// </summary>
    private void Search(int depth)
    {
        // Each pass starts from the real position and the range-1 candidate cells.
        CopyABBoard();
        DynamicValidPoints = GenerateValidPoint(1);
        int mark = 0;
        ArrayList NewRankingList = new ArrayList();
        // Full window at the start; alpha is raised to the best root score so far, so later root
        // moves are searched with a narrower window.
        int alpha = -100000;
        int beta = 100000;
        int BestMark = -100000;
        // Snapshot, so every root move starts from the same candidate cells after
        // RenewDynamicValidPoints has changed the list.
        ArrayList OriginalList = (ArrayList)DynamicValidPoints.Clone();
        foreach (PointAndMark pm in ABRankingList)
        {
            ABBoard[pm.Location.X, pm.Location.Y] = 1;
            RenewDynamicValidPoints(pm.Location, 1);
            // depth counts the plies below this root move; depth 0 scores the board right after
            // our stone.
            mark = alpha_beta(alpha, beta, depth, 2);
            ABBoard[pm.Location.X, pm.Location.Y] = 0;
            // A fresh clone, not OriginalList itself, so the next RenewDynamicValidPoints cannot
            // change the saved copy.
            DynamicValidPoints = (ArrayList)OriginalList.Clone();

            //Sort ABRankingList
            if (mark == alpha)
            {
                //insert to the last one with the same Mark
                for (int i = 0; i < NewRankingList.Count; i++)
                {
                    //lastly insert between the two Marks;
                    if (((PointAndMark)NewRankingList[i]).AbsMark != mark)
                    {
                        NewRankingList.Insert(i, new PointAndMark(mark, pm.Location));
                        break;
                    }
                }
                //insert to the end of the list
                if (((PointAndMark)NewRankingList[NewRankingList.Count - 1]).AbsMark == mark)
                    NewRankingList.Add(new PointAndMark(mark, pm.Location));
            }
            else
            {
                // Inserts before the first entry scoring the same or lower, keeping descending
                // order with later ties first; e.g. marks [50, 20, 20] and mark 20 give [50,
                // 20(new), 20, 20], while mark 5 finds no place and is appended below.
                for (int i = 0; i < NewRankingList.Count; i++)
                {
                    //lastly insert between the two Marks;
                    if (((PointAndMark)NewRankingList[i]).AbsMark <= mark)
                    {
                        NewRankingList.Insert(i, new PointAndMark(mark, pm.Location));
                        break;
                    }
                }
                //insert to the first one
                if (NewRankingList.Count == 0)
                    NewRankingList.Add(new PointAndMark(mark, pm.Location));
                //insert to the end of the list
                if (((PointAndMark)NewRankingList[NewRankingList.Count - 1]).AbsMark > mark)
                    NewRankingList.Add(new PointAndMark(mark, pm.Location));
            }

            //alpha calculation
            if (BestMark < mark)
            {
                // With alpha raised, the remaining root moves can be cut off as soon as the
                // opponent finds a reply at or below this score.
                alpha = mark;
                BestMark = mark;
                Best.AbsMark = mark;
                Best.Location = pm.Location;
            }
        }
        // The next, deeper pass tries moves in this order, so the strongest moves come first and
        // set alpha early.
        ABRankingList = NewRankingList;
    }

    /// <summary>
    /// Minimax with alpha-beta cutoffs on ABBoard: Chessman 1 (us) maximises and 2 (opponent)
    /// minimises, the children are the cells in DynamicValidPoints, and leaves are scored by
    /// Evaluate().abs(); each stone is removed and the candidate list restored before the next
    /// child.
    /// </summary>
    private int alpha_beta(int alpha, int beta, int depth, int Chessman)
    {
        int v = 0 ;
        // Depth 0 does no time check, so the deadline is tested only at inner nodes.
        if (depth == 0)
            return Evaluate().abs();
        // The loop runs over a snapshot because its body replaces DynamicValidPoints.
        ArrayList OriginalList = (ArrayList)DynamicValidPoints.Clone();
        if (Chessman == 1)
        {
            // Second copy used to restore the list after each child; it is cloned again on each
            // restore, so later changes never reach it.
            ArrayList List = (ArrayList)DynamicValidPoints.Clone();
            foreach (Point child in OriginalList)
            {
                ABBoard[child.X, child.Y] = Chessman;
                RenewDynamicValidPoints(child, 1);
                // The deadline is checked after the stone is placed; ReturnAnswer plays Best and
                // ends the thread, so the stone left on ABBoard has no effect.
                if (watch.ElapsedMilliseconds >= TimeSetting)
                    ReturnAnswer(Best.Location.X, Best.Location.Y);
                // 3 - Chessman swaps sides: 1 becomes 2 and 2 becomes 1.
                v = alpha_beta(alpha, beta, depth - 1, 3 - Chessman);
                ABBoard[child.X, child.Y] = 0;
                DynamicValidPoints = (ArrayList)List.Clone();
                if (alpha<v)
                {
                    alpha = v;
                    // Cutoff: the minimising parent already has a reply worth beta or less, so it
                    // will never choose this branch.
                    if (beta <= v)
                        return v;
                }
            }
            return alpha;
        }
        else
        {
            ArrayList List = (ArrayList)DynamicValidPoints.Clone();
            foreach (Point child in OriginalList)
            {
                ABBoard[child.X, child.Y] = Chessman;
                RenewDynamicValidPoints(child, 1);
                if (watch.ElapsedMilliseconds >= TimeSetting)
                    ReturnAnswer(Best.Location.X, Best.Location.Y);
                v = alpha_beta(alpha, beta, depth - 1, 3 - Chessman);
                ABBoard[child.X, child.Y] = 0;
                DynamicValidPoints = (ArrayList)List.Clone();
                // The opponent keeps the lowest score; once that is at or below alpha, the
                // maximising parent already has something better and the rest is skipped.
                if (v < beta)
                {
                    beta = v;
                    if (v <= alpha)
                        return v;
                }
            }
            return beta;
        }
    }

    /// <summary>
    /// Keeps the candidate list in step after a stone is put on p: p is removed and each empty cell
    /// up to Range steps away on the four lines through p is added once. An occupied cell does not
    /// stop a ray; only the board edge does.
    /// </summary>
    private void RenewDynamicValidPoints(Point p,int Range)
    {
        // The four line directions (0,1), (1,-1), (1,0) and (1,1), used by every scan in this
        // class; with the negated steps below they cover all eight rays.
        int[] xStep = { 0, 1, 1, 1 };
        int[] yStep = { 1, -1, 0, 1 };
        // Called only after a stone is placed, so an empty p leaves the list as it is.
        if (ABBoard[p.X, p.Y] != 0)
        {
            for (int i = 0; i < DynamicValidPoints.Count; i++)
            {
                Point p2 = (Point)DynamicValidPoints[i];
                if (p2.X == p.X && p2.Y == p.Y)
                {
                    DynamicValidPoints.RemoveAt(i);
                    break;
                }
            }
            for (int i = 0; i <= 3; i++)
            {
                for (int j = 1; j <= Range; j++)
                {
                    int x = p.X + xStep[i] * j, y = p.Y + yStep[i] * j;
                    // xStep is never negative, so going forward x can only pass the right edge,
                    // while y may leave either side.
                    if (x >= width || y < 0 || y >= height)
                    {
                        break;
                    }
                    if (ABBoard[x, y] == 0)
                    {
                        // Linear search keeps the list free of duplicates.
                        bool exists = false;
                        foreach (Point p1 in DynamicValidPoints)
                        {
                            if (p1.X == x && p1.Y == y)
                            {
                                exists = true;
                                break;
                            }
                        }
                        if (!exists)
                            DynamicValidPoints.Add(new Point(x, y));
                    }
                }
                for (int j = -1; j >= -Range; j--)
                {
                    int x = p.X + xStep[i] * j, y = p.Y + yStep[i] * j;
                    // Going backward x can only drop below 0, while y may again leave either side.
                    if (x < 0 || y < 0 || y >= height)
                    {
                        break;
                    }
                    if (ABBoard[x, y] == 0)
                    {
                        bool exists = false;
                        foreach (Point p1 in DynamicValidPoints)
                        {
                            if (p1.X == x && p1.Y == y)
                            {
                                exists = true;
                                break;
                            }
                        }
                        if (!exists)
                            DynamicValidPoints.Add(new Point(x, y));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scores one stone on one line from the window Evaluate measured: SpaceCount is the number of
    /// reachable cells (1 to 7) and ChessmanCount the own stones among them. Fewer than 5 cells can
    /// never hold five and score 0; k is 2 when the window is exactly 5 or an end flag is false,
    /// which halves the score, and k is negated for the opponent.
    /// </summary>
    private int EvaluateFunction(bool IsOpponent, int SpaceCount, int ChessmanCount, bool flag1, bool flag2)
    {
        int k = 0;
        if (SpaceCount < 5) return 0;
        if (SpaceCount == 5 || (!flag1 || !flag2))
            k = 2;
        else
            k = 1;
        if (IsOpponent)
            k = -k;
        // Base scores 2, 4, 8 and 16 for 1 to 4 stones are divided by k, e.g. 3 stones in 7 open
        // cells give 8, and the opponent's with one end closed give 8 / -2 = -4; five or more
        // stones score 10000 / k in the listed cases and otherwise 1000 / k / ChessmanCount, e.g.
        // 5 stones, 7 cells, one flag false give 1000 / 2 / 5 = 100.
        if (ChessmanCount == 1) return 2 / k;
        else if (ChessmanCount == 2) return 4 / k;
        else if (ChessmanCount == 3) return 8 / k;
        else if (ChessmanCount == 4) return 16 / k;
        else if (ChessmanCount == 5 && SpaceCount == 7 && flag1 && flag2) return 10000 / k;
        else if (ChessmanCount == 5 && SpaceCount == 6 && (flag1 || flag2)) return 10000 / k;
        else if (ChessmanCount == 5 && SpaceCount == 5) return 10000 / k;
        else if (ChessmanCount == 6 && SpaceCount == 7 && (flag1 || flag2)) return 10000 / k;
        else if (ChessmanCount == 6 && SpaceCount == 6) return 10000 / k;
        else if (ChessmanCount == 7 && SpaceCount == 7) return 10000 / k;
        else return 1000 / k / ChessmanCount;
    }

    /// <summary>
    /// Static evaluation of ABBoard: for each stone of either side and each of the four lines, it
    /// walks up to three cells each way, stopping at the edge or an opponent stone, and passes the
    /// own-stone and reachable-cell counts to EvaluateFunction. Each stone scores separately, so a
    /// row of three is counted once per stone.
    /// </summary>
    private Mark Evaluate()
    {
        int EvaluateMark = 0,OpponentEvaluateMark = 0;
        int[] xStep = { 0, 1, 1, 1 };
        int[] yStep = { 1, -1, 0, 1 };
        int Chessman = 1, OpponentChessman = 2;
        bool IsOpponent = false;
        for (int i = 0; i < width; i++)
            for (int j = 0; j < height; j++)
            {
                //Evaluate points with chessman
                if (ABBoard[i, j] == 0)
                    continue;
                // The side is set from this stone, so one walk serves both players; opponent
                // scores go to OpponentEvaluateMark.
                if (ABBoard[i, j] == 1) { IsOpponent = false; Chessman = 1; OpponentChessman = 2; }
                else if (ABBoard[i, j] == 2) { IsOpponent = true; Chessman = 2; OpponentChessman = 1; }
                for (int line = 0; line <= 3; line++)
                {
                    // Both counts start at 1 for the stone itself, so CountSpace ranges from 1 to
                    // 7.
                    int ChessmanCount = 1, CountSpace = 1;
                    bool flag1 = true, flag2 = true;
                    for (int step = 1; step <= 3; step++)
                    {
                        if (i + step * xStep[line] >= width || j + step*yStep[line] >= height || ( j + step * yStep[line] < 0) )
                            break;
                        if (ABBoard[i + step * xStep[line], j + step * yStep[line]] == OpponentChessman)
                            break;
                        if (ABBoard[i + step * xStep[line], j + step * yStep[line]] == Chessman)
                            ChessmanCount++;
                        CountSpace++;
                        // flag1 turns false only when the walk reaches the third cell forward and
                        // that cell is occupied; stopping earlier leaves it true.
                        if (step == 3) if (ABBoard[i + step * xStep[line], j + step * yStep[line]] != 0)
                                flag1 = false;
                    }
                    // Same walk backward for flag2; here x can drop below 0, so this side checks
                    // both x bounds.
                    for (int step = -1; step >= -3; step--)
                    {
                        //out of range check
                        if (i + step * xStep[line] < 0 || i + step * xStep[line] >= width || j + step * yStep[line] >= height || (j + step * yStep[line] < 0))
                            break;
                        if (ABBoard[i + step * xStep[line], j + step * yStep[line]] == OpponentChessman)
                            break;
                        if (ABBoard[i + step * xStep[line], j + step * yStep[line]] == Chessman)
                            ChessmanCount++;
                        CountSpace++;
                        if (step == -3) if (ABBoard[i + step * xStep[line], j + step * yStep[line]] != 0)
                                flag2 = false;
                    }
                    if (IsOpponent)
                        OpponentEvaluateMark += EvaluateFunction(IsOpponent, CountSpace, ChessmanCount, flag1, flag2);
                    else
                        EvaluateMark += EvaluateFunction(IsOpponent, CountSpace, ChessmanCount, flag1, flag2);
                }
                //End checking one point
            }
        return new Mark(EvaluateMark, OpponentEvaluateMark);
    }

    /// <summary>
    /// Scores the stone on p with EvaluateLine, with Power 1 for stone 1 and -1 for stone 2. For
    /// each line it first scores the run of up to four cells each way not blocked by an opponent
    /// stone, for p's owner. It then scores, for the other side with the sign flipped, the run up
    /// to six cells each way not blocked by p's owner, with p treated as empty, and adds the scores
    /// of the two parts on either side of p minus that of the whole run.
    /// </summary>
    private int EvaluateSingleChessman(Point p)
    {
        int EvaluateMark = 0;
        int[] xStep = { 0, 1, 1, 1 };
        int[] yStep = { 1, -1, 0, 1 };
        int Chessman = 1, OpponentChessman = 2, Power = 1;
        if (ABBoard[p.X, p.Y] == 0)
            return 0;
        if (ABBoard[p.X, p.Y] == 2)
        {
            Power = -1; Chessman = 2; OpponentChessman = 1;
        }
        for (int line = 0; line <= 3; line++)
        {
            int CountSpaceP = 0, CountSpaceN = 0;
            int xs = xStep[line], ys = yStep[line];
            int[] CaculateLine;
            //check positive 5
            for (int k = 1; k <= 4; k++)
            {
                if (p.X + k * xs >= width || p.Y + k * ys < 0 || p.Y + k * ys >= height)
                    break;
                if (ABBoard[p.X + k * xs, p.Y + k * ys] == OpponentChessman)
                    break;
                CountSpaceP++;
            }
            for (int k = 1; k <= 4; k++)
            {
                if (p.X - k * xs < 0 || p.Y - k * ys < 0 || p.Y - k * ys >= height)
                    break;
                if (ABBoard[p.X - k * xs, p.Y - k * ys] == OpponentChessman)
                    break;
                CountSpaceN++;
            }
            // A run shorter than five cells can never hold five, so it adds nothing.
            if (CountSpaceN + CountSpaceP + 1 >= 5)
            {
                CaculateLine = new int[CountSpaceN + CountSpaceP + 1];
                if (CountSpaceN != 0)
                    for (int k = 0; k < CountSpaceN; k++)
                        CaculateLine[k] = ABBoard[p.X - xs * (CountSpaceN - k), p.Y - ys * (CountSpaceN - k)];
                // The run is stored from the far negative end to the far positive end, with p at
                // index CountSpaceN.
                CaculateLine[CountSpaceN] = ABBoard[p.X, p.Y];
                if (CountSpaceP != 0)
                    for (int k = CountSpaceN + 1; k <= CountSpaceN + CountSpaceP; k++)
                        CaculateLine[k] = ABBoard[p.X - xs * (CountSpaceN - k), p.Y - ys * (CountSpaceN - k)];
                EvaluateMark += EvaluateLine(CaculateLine, Power, Chessman, OpponentChessman);
            }
            //check positive 6
            int Points6MarkLow = 0, Points6MarkHigh = 0, Points7MarkLow = 0, Points7MarkHigh = 0;
            CountSpaceP = CountSpaceN = 0;

            for (int k = 1; k <= 6; k++)
            {
                if (p.X + k * xs >= width || p.Y + k * ys < 0 || p.Y + k * ys >= height)
                    break;
                if (ABBoard[p.X + k * xs, p.Y + k * ys] == Chessman)
                    break;
                CountSpaceP++;
            }
            for (int k = 1; k <= 6; k++)
            {
                if (p.X - k * xs < 0 || p.Y - k * ys < 0 || p.Y - k * ys >= height)
                    break;
                if (ABBoard[p.X - k * xs, p.Y - k * ys] == Chessman)
                    break;
                CountSpaceN++;
            }
            if (CountSpaceN + CountSpaceP + 1 >= 5)
            {
                CaculateLine = new int[CountSpaceN + CountSpaceP + 1];
                if (CountSpaceN != 0)
                    for (int k = 0; k < CountSpaceN; k++)
                        CaculateLine[k] = ABBoard[p.X - xs * (CountSpaceN - k), p.Y - ys * (CountSpaceN - k)];
                // p is written as empty here, so this run is scored as if p were still free for
                // the other side.
                CaculateLine[CountSpaceN] = 0;
                if (CountSpaceP != 0)
                    for (int k = CountSpaceN + 1; k <= CountSpaceN + CountSpaceP; k++)
                        CaculateLine[k] = ABBoard[p.X - xs * (CountSpaceN - k), p.Y - ys * (CountSpaceN - k)];
                Points6MarkLow = EvaluateLine(CaculateLine, -Power, OpponentChessman, Chessman);
                //complete line
                int CountSpaceP1 = 0;
                //check positive 7
                for (int k = 1; k <= 6; k++)
                {
                    if (p.X + k * xs >= width || p.Y + k * ys < 0 || p.Y + k * ys >= height)
                        break;
                    if (ABBoard[p.X + k * xs, p.Y + k * ys] == Chessman)
                        break;
                    CountSpaceP1++;
                }
                // Scores the part beyond p on the positive side, again only when it has room for
                // five.
                if (CountSpaceP1 >= 5)
                {
                    CaculateLine = new int[CountSpaceP1];
                    for (int k = 0; k < CountSpaceP1; k++)
                        CaculateLine[k] = ABBoard[p.X + xs * (k + 1), p.Y + ys * (k + 1)];
                    Points7MarkLow = EvaluateLine(CaculateLine, -Power, OpponentChessman, Chessman);
                }
                //inverse point check
                int CountSpaceN2 = 0;
                //check negative 7
                for (int k = -1; k >= -6; k--)
                {
                    if (p.X + k * xs < 0 || p.Y + k * ys < 0 || p.Y + k * ys >= height)
                        break;
                    if (ABBoard[p.X + k * xs, p.Y + k * ys] == Chessman)
                        break;
                    CountSpaceN2++;
                }
                if (CountSpaceN2 >= 5)
                {
                    CaculateLine = new int[CountSpaceN2];
                    for (int k = 0; k < CountSpaceN2; k++)
                        CaculateLine[k] = ABBoard[p.X - xs * (k + 1), p.Y - ys * (k + 1)];
                    Points7MarkHigh = EvaluateLine(CaculateLine, -Power, OpponentChessman, Chessman);
                }

                // Sum of the two parts minus the whole, all three already signed for the other
                // side.
                EvaluateMark += Points7MarkHigh + Points7MarkLow - Points6MarkLow;
            }

        }

        return EvaluateMark;
    }

    /// <summary>
    /// Scores a run of cells for Chessman, multiplied by Power. A run of exactly five scores by its
    /// stone count (1, 4, 12, 32, 10000, and 0 for none); longer runs are scanned in six-cell
    /// windows that count the four inner cells, with doubled scores when neither end cell is own,
    /// and the score of largest magnitude is kept.
    /// </summary>
    private int EvaluateLine(int[] Line, int Power,int Chessman,int OpponentChessman)
    {
        //five points
        if ( Line.Length == 5)
        {
            int k = 0;
            for (int i = 0; i < 5; i++)
                if (Line[i] == Chessman)
                    k++;
            if (k == 1) return Power;
            else if (k == 2) return Power * 4;
            else if (k == 3) return Power * 12;
            else if (k == 4) return Power * 32;
            else if (k == 5) return Power * 10000;
        }
        else
        {
            int Mark = 0;
            // E.g. [0,1,1,0,1,0] has three inner stones and free ends, giving 24 × Power;
            // [1,1,1,0,1,0] has the same inner count but an own end, giving 12 × Power.
            for (int offset = 0; offset <= Line.Length - 6; offset++)
            {
                int ChessmanNumber = 0;
                bool flag = false;
                if (Line[offset] == Chessman || Line[offset + 5] == Chessman)
                    flag = true;
                for (int i = 1; i < 5; i++)
                    if (Line[offset + i] == Chessman)
                        ChessmanNumber++;
                int LineMark = 0;
                if (ChessmanNumber == 1) LineMark = Power * (flag ? 1 : 2);
                else if (ChessmanNumber == 2) LineMark = Power * (flag ? 4 : 8);
                else if (ChessmanNumber == 3) LineMark = Power * (flag ? 12 : 24);
                else if (ChessmanNumber == 4) LineMark = Power * (flag ? 32 : 10000);
                if (Math.Abs(LineMark) > Math.Abs(Mark)) Mark = LineMark;
            }
            return Mark;
        }
        return 0;
    }

    /// <summary>
    /// Lists the empty cells of ABBoard that have an occupied cell (stone or block) within Range
    /// steps on any of the eight rays, in x-then-y scan order; the board edge ends a ray early.
    /// Each cell is visited once, so there are no duplicates, and a bare board gives an empty list.
    /// </summary>
    private ArrayList GenerateValidPoint(int Range)
    {
        ArrayList ValidPoints =new ArrayList();
        int[] xStep = { 0, 1, 1, 1 };
        int[] yStep = { 1, -1, 0, 1 };
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
            {
                if (ABBoard[x, y] != 0) continue;
                bool found = false;
                for (int line = 0; line <= 3; line++)
                {
                    for (int i = 1; i <= Range; i++)
                    {
                        int xn = x + xStep[line] * i, yn = y + yStep[line] * i;
                        //check if out the range
                        if (xn >= width || yn < 0 || yn >= height )
                        {
                            break;
                        }
                        if (ABBoard[xn, yn] != 0)
                        {
                            found = true;
                            break;
                        }
                    }
                    // One occupied neighbour is enough, so the remaining lines are skipped.
                    if (found) break;

                    for (int i = -1; i >= -Range; i--)
                    {
                        int xn = x + xStep[line] * i, yn = y + yStep[line] * i;
                        if (xn < 0 || yn < 0 || yn >= height)
                        {
                            break;
                        }
                        if (ABBoard[xn, yn] != 0)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found) break;
                }
                if (found)
                    ValidPoints.Add(new Point(x, y));
            }

        return ValidPoints;
    }

    /// <summary>
    /// Return True if finding some Live 3 points
    /// </summary>
    private bool DefendLiveThree()
    {
        // Gathers, without duplicates, the cells IfLiveThree reports around each opponent stone.
        ArrayList LiveThreeList = new ArrayList();
        #region "find3"
        Point p4;
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
            {
                if (ABBoard[x, y] != 2) continue;
                ArrayList Live3Points = IfLiveThree(new Point(x, y), 2);
                foreach (Point po in Live3Points)
                {
                    bool exists = false;
                    foreach (PointAndMark pm2 in LiveThreeList)
                    {
                        if (pm2.Location.X == po.X && pm2.Location.Y == po.Y)
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (!exists)
                        LiveThreeList.Add(new PointAndMark(0, po));
                }
            }
        #endregion
        int[] xStep = { 0, 1, 1, 1 };
        int[] yStep = { 1, -1, 0, 1 };
        // With four or more points the method reports a live three but leaves ABRankingList
        // unchanged.
        if (LiveThreeList.Count >= 4)
            return true;
        // With one to three points it also adds, for each empty cell within two steps of a stone
        // where our stone would make a four, the empty cell IfFour reports, and then limits the
        // root search to this list.
        if (LiveThreeList.Count > 0)
        {
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                {
                    if (ABBoard[x, y] != 0) continue;
                    bool findvalid = false;
                    for (int line = 0; line <= 3; line++)
                    {
                        for (int i = 1; i <= 2; i++)
                        {
                            int xn = x + xStep[line] * i, yn = y + yStep[line] * i;
                            //check if out the range
                            if (xn >= width || yn < 0 || yn >= height)
                            {
                                break;
                            }
                            if (ABBoard[xn, yn] != 0)
                            {
                                findvalid = true;
                                break;
                            }
                        }
                        if (findvalid) break;

                        for (int i = -1; i >= -2; i--)
                        {
                            int xn = x + xStep[line] * i, yn = y + yStep[line] * i;
                            if (xn < 0 || yn < 0 || yn >= height)
                            {
                                break;
                            }
                            if (ABBoard[xn, yn] != 0)
                            {
                                findvalid = true;
                                break;
                            }
                        }
                        if (findvalid) break;
                    }
                    if (!findvalid)
                        continue;
                    ABBoard[x, y] = 1;
                    p4 = IfFour(new Point(x, y), 1);
                    // IfFour marks "no four" with an X of width + 1.
                    if (p4.X != width + 1)
                    {
                        bool exists = false;
                        foreach (PointAndMark pm in LiveThreeList)
                            if (pm.Location.X == p4.X && pm.Location.Y == p4.Y)
                            {
                                exists = true;
                                break;
                            }
                        if (!exists)
                            LiveThreeList.Add(new PointAndMark(0, p4));
                    }
                    ABBoard[x, y] = 0;
                }
            // All entries carry mark 0, so Search starts in this list's order.
            ABRankingList = LiveThreeList;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds live threes through p for Chessman: on each line it slides a four-cell window
    /// containing p, needs both cells just outside it on the board and empty and no opponent stone
    /// inside, and stops at the first window holding three own stones. It returns the gap p1 and
    /// the flanks p2 and p3, leaving out a flank next to the gap; e.g. a window whose first cell is
    /// the empty one gives that cell and the far flank p3, and a gap in the middle gives all three.
    /// </summary>
    private ArrayList IfLiveThree(Point p, int Chessman)
    {
        if (ABBoard[p.X, p.Y] != Chessman)
            return new ArrayList();
        ArrayList Live3Points = new ArrayList();
        int[] xStep = { 0, 1, 1, 1 };
        int[] yStep = { 1, -1, 0, 1 };
        int OpponentChessman = 3 - Chessman;
        //for every line
        for (int line = 0; line <= 3; line++)
        {
            int ChessmanNumber = 0;
            Point p1 = new Point(-1, -1), p2 = new Point(-1, -1), p3 = new Point(-1, -1);
            for (int offset = 0; offset <= 3; offset++)
            {
                ChessmanNumber = 0;
                //out of range check
                if (p.X + (-offset - 1) * xStep[line] >= width || p.X + (-offset - 1) * xStep[line] < 0 || p.Y + (-offset - 1) * yStep[line] >= width || p.Y + (-offset - 1) * yStep[line] < 0 ||
                    p.X + (4 - offset) * xStep[line] >= width || p.X + (4 - offset) * xStep[line] < 0 || p.Y + (4 - offset) * yStep[line] >= width || p.Y + (4 - offset) * yStep[line] < 0)
                    continue;
                //two sides of a 6 range should be null
                if (ABBoard[p.X + (-offset - 1) * xStep[line], p.Y + (-offset - 1) * yStep[line]] != 0 ||
                    ABBoard[p.X + (4 - offset) * xStep[line], p.Y + (4 - offset) * yStep[line]] != 0)
                    continue;
                for (int i = -offset; i <= 3 - offset; i++)
                {
                    int x = p.X + i * xStep[line], y = p.Y + i * yStep[line];
                    if (ABBoard[x, y] == OpponentChessman)
                    {
                        // An opponent stone disqualifies this window, and the next offset is
                        // tried.
                        ChessmanNumber = 0;
                        break;
                    }
                    else if (ABBoard[x, y] == Chessman)
                        ChessmanNumber++;
                    else if (ABBoard[x, y] == 0)
                        p1 = new Point(x, y);
                }

                if (ChessmanNumber == 3)
                {
                    p2 = new Point(p.X + (-offset - 1) * xStep[line], p.Y + (-offset - 1) * yStep[line]);
                    p3 = new Point(p.X + (4 - offset) * xStep[line], p.Y + (4 - offset) * yStep[line]);
                    //find a spec point
                    if (Math.Abs(p2.X - p1.X) == 1 || Math.Abs(p2.Y - p1.Y) == 1)
                    {
                        Live3Points.Add(p1);
                        Live3Points.Add(p3);
                    }
                    else if (Math.Abs(p3.X - p1.X) == 1 || Math.Abs(p3.Y - p1.Y) == 1)
                    {
                        Live3Points.Add(p1);
                        Live3Points.Add(p2);
                    }
                    else
                    {
                        Live3Points.Add(p1);
                        Live3Points.Add(p2);
                        Live3Points.Add(p3);
                    }
                    break;
                }
            }
        }
        return Live3Points;
    }

    /// <summary>
    /// Trims each side's table while it holds more than 500 entries, removing every key whose
    /// stored stone count equals the table index.
    /// </summary>
    private void ClearVCFTable()
    {
        for (int i = 1; i <= 2; i++)
        {
            while (VCFTable[i].Count> 500)
            {
                for (int j = 1; j <= width * height; j++)
                {
                    if (VCFTable[i].ContainsValue(i))
                    {
                        string[] RemovedKey = VCFTable[i].Keys.Cast<string>().Where(x => VCFTable[i][x].Equals(i)).ToArray();
                        foreach (string k in RemovedKey)
                            VCFTable[i].Remove(k);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts each non-empty ABBoard cell, blocked cells included.
    /// </summary>
    private int CountChessman()
    {
        int ChessmanNumber = 0;
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                if (ABBoard[x, y] != 0)
                    ChessmanNumber++;
            }
        }
        return ChessmanNumber;
    }

    /// <summary>
    /// If the opponent has a win by continuous fours, looks for our replies after which it has none
    /// and limits the root search to them; false when there is no such threat or no reply was
    /// found.
    /// </summary>
    private bool DefendVCF()
    {
        if (VCF(2, MAX_BOARD))
        {
            ArrayList a = GenerateDefendVCFLocation(1);
            if (a.Count != 0)
            {
                ABRankingList = a;
                return true;
            }
            else return false;
        }
        else return false;
    }

    /// <summary>
    /// Tries each candidate pair from GenerateVCFLocation as our stone on one cell and the
    /// opponent's reply on its partner, then asks VCF whether we can still win by fours; the first
    /// cell that succeeds is played.
    /// </summary>
    private void MakeVCF()
    {
        ArrayList DefendPath = GenerateVCFLocation(1);
        // Pairs are (0,1), (2,3), …: for even i the partner is i + 1 and for odd i it is i - 1, so
        // each pair is tried both ways round; a single-entry list, the forced block from the first
        // pass, is skipped.
        for (int i = 0; i < DefendPath.Count - DefendPath.Count % 2; i++)
        {
            ABBoard[((Point)DefendPath[i]).X, ((Point)DefendPath[i]).Y] = 1;
            if (IsOdd(i + 1)) ABBoard[((Point)DefendPath[i + 1]).X, ((Point)DefendPath[i + 1]).Y] = 2;
            else ABBoard[((Point)DefendPath[i - 1]).X, ((Point)DefendPath[i - 1]).Y] = 2;
            bool flag = VCF(1, MAX_BOARD);
            ABBoard[((Point)DefendPath[i]).X, ((Point)DefendPath[i]).Y] = 0;
            if (IsOdd(i + 1)) ABBoard[((Point)DefendPath[i + 1]).X, ((Point)DefendPath[i + 1]).Y] = 0;
            else ABBoard[((Point)DefendPath[i - 1]).X, ((Point)DefendPath[i - 1]).Y] = 0;
            if (flag)
            {
                ReturnAnswer(((Point)DefendPath[i]).X, ((Point)DefendPath[i]).Y);
                return;
            }
        }
        return;
    }

    /// <summary>
    /// Tries each empty cell as our stone and plays the first where IfLiveThree reports four or
    /// more points; one line gives at most three, so that means live threes on at least two lines.
    /// </summary>
    private void MakeVCT()
    {
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
            {
                if (ABBoard[x, y] != 0) continue;
                ABBoard[x, y] = 1;
                //complete Live3 points
                ArrayList L3 = IfLiveThree(new Point(x, y), 1);
                //if two Live3 points are found with a spab
                if (L3.Count >= 4)
                    ReturnAnswer(x, y);
                ABBoard[x, y] = 0;
            }
    }

    /// <summary>
    /// Plays the first cell where an opponent stone would complete five, which blocks it; range 1
    /// is enough because such a cell must touch an opponent stone.
    /// </summary>
    private void DefendFour()
    {
        //generate list of all points for opponent
        ArrayList ValidPoints = GenerateValidPoint(1);
        foreach (Point p in ValidPoints)
        {
            ABBoard[p.X, p.Y] = 2;
            if (IfFive(p, 2))
            {
                ReturnAnswer(p.X, p.Y);
                return;
            }
            ABBoard[p.X, p.Y] = 0;
        }
    }

    /// <summary>
    /// Plays the first cell where our stone completes five, in GenerateValidPoint scan order; range
    /// 1 is enough because such a cell must touch one of our stones.
    /// </summary>
    private void MakeFive()
    {
        //generate list of all points for myself
        ArrayList ValidPoints = GenerateValidPoint(1);
        foreach (Point p in ValidPoints)
        {
            ABBoard[p.X, p.Y] = 1;
            if (IfFive(p, 1))
            {
                ReturnAnswer(p.X, p.Y);
                return;
            }
            ABBoard[p.X, p.Y] = 0;
        }
    }

    /// <summary>
    /// True when p holds Chessman and some line through p has an unbroken run of at least five of
    /// its stones; each side is walked at most four cells, so the count tops out at 9.
    /// </summary>
    private bool IfFive(Point p, int Chessman)
    {
        if (ABBoard[p.X, p.Y] != Chessman)
            return false;
        int[] xStep = { 0, 1, 1, 1 };
        int[] yStep = { 1, -1, 0, 1 };
        int OpponentChessman = Chessman == 1 ? 2 : 1;
        //for every line
        for (int line = 0; line <= 3; line++)
        {
            int ChessmanNumber = 1;
            for (int i = 1; i <= 4; i++)
            {
                if (p.X + i * xStep[line] >= width || p.Y + i * yStep[line] >= height || p.Y + i * yStep[line] < 0)
                {
                    break;
                }
                if (ABBoard[p.X + i * xStep[line], p.Y + i * yStep[line]] != Chessman)
                {
                    break;
                }
                ChessmanNumber++;
            }

            for (int i = 1; i <= 4; i++)
            {
                if (p.X - i * xStep[line] < 0 || p.Y - i * yStep[line] < 0 || p.Y - i * yStep[line] >= height)
                {
                    break;
                }
                if (ABBoard[p.X - i * xStep[line], p.Y - i * yStep[line]] != Chessman)
                {
                    break;
                }
                ChessmanNumber++;
            }

            if (ChessmanNumber >= 5)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Return the best answer in search mode for the referee
    /// </summary>
    private void ReturnAnswer(int x, int y)
    {
        // Prints the last completed depth and Best's score even when the move comes from a
        // tactical check, then sends the move; every call comes from the calculation thread, so
        // aborting it ends the turn and no caller continues past this call.
        Console.WriteLine("DEBUG  Depth:{0} Value:{1}",BestDepth,Best.AbsMark);
        do_mymove(x, y);
        Calculation.Abort();
    }

    /// <summary>
    /// Resets the scratch board to the real position; only the width × height area is copied.
    /// </summary>
    private void CopyABBoard()
    {
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
                ABBoard[x, y] = board[x, y];
    }

    /// <summary>
    /// Depth-first search for a win by continuous fours for Chessman on ABBoard: each attacking
    /// stone comes from GenerateVCFLocation, the opponent replies on the cell IfFour reports or on
    /// the candidate's partner, and five in a row is success. Failed positions are stored in
    /// VCFTable[Chessman] and rejected when met again; each stone placed is cleared before
    /// returning.
    /// </summary>
    private bool VCF(int Chessman, int Depth)
    {
        //fail, exit
        if (Depth < 0)
        {
            // Running past the depth limit counts as a failure and is stored like any other.
            AddABBoardToHashTable(Chessman);
            return false;
        }
        //if the current situation is already in the shared list, exit
        if (HashTableContainsThisSituation(Chessman))
            return false;
        //Calculate over the min range
        int OpponentChessman = (Chessman == 1) ? 2 : 1;
        // A stored position is a known failure, since only failures are ever added.
        ArrayList VCFPoints = GenerateVCFLocation(Chessman);
        if (VCFPoints.Count == 0)
        {
            //fail, exit
            AddABBoardToHashTable(Chessman);
            return false;
        }
        //Only one point, do it quickly
        if (VCFPoints.Count == 1)
        {
            // A single candidate can only come from the first pass of GenerateVCFLocation, since
            // the second pass adds cells in pairs.
            ABBoard[((Point)VCFPoints[0]).X, ((Point)VCFPoints[0]).Y] = Chessman;
            //success, exit
            if (IfFive((Point)VCFPoints[0], Chessman))
            {
                ABBoard[((Point)VCFPoints[0]).X, ((Point)VCFPoints[0]).Y] = 0;
                return true;
            }
            Point p = IfFour((Point)VCFPoints[0], Chessman);
            bool returnvalue = false;
            // If the stone makes a four, the opponent must take its one empty cell; otherwise
            // returnvalue stays false and this branch fails.
            if (p.X != width + 1)
            {
                ABBoard[p.X, p.Y] = OpponentChessman;
                returnvalue = VCF(Chessman, Depth - 1);
                ABBoard[p.X, p.Y] = 0;
            }
            ABBoard[((Point)VCFPoints[0]).X, ((Point)VCFPoints[0]).Y] = 0;
            //success, exit
            if (returnvalue)
            {
                return true;
            }
        }
        else
        {
            //Calculate every point, using recursive method
            for (int i = 0; i < VCFPoints.Count; i++)
            {
                ABBoard[((Point)VCFPoints[i]).X, ((Point)VCFPoints[i]).Y] = Chessman;
                //success, exit
                if (IfFive((Point)VCFPoints[i], Chessman))
                {
                    ABBoard[((Point)VCFPoints[i]).X, ((Point)VCFPoints[i]).Y] = 0;
                    return true;
                }
                // The list here has even length, so i + 1 stays in range; pair (a, b) is tried as
                // attack a with reply b and then the other way round.
                if (IsOdd(i + 1)) ABBoard[((Point)VCFPoints[i + 1]).X, ((Point)VCFPoints[i + 1]).Y] = OpponentChessman;
                else ABBoard[((Point)VCFPoints[i - 1]).X, ((Point)VCFPoints[i - 1]).Y] = OpponentChessman;
                bool returnvalue = VCF(Chessman, Depth - 1);
                ABBoard[((Point)VCFPoints[i]).X, ((Point)VCFPoints[i]).Y] = 0;
                if (IsOdd(i + 1)) ABBoard[((Point)VCFPoints[i + 1]).X, ((Point)VCFPoints[i + 1]).Y] = 0;
                else ABBoard[((Point)VCFPoints[i - 1]).X, ((Point)VCFPoints[i - 1]).Y] = 0;
                //success, exit
                if (returnvalue)
                {
                    return true;
                }
            }
        }
        //fail, exit
        AddABBoardToHashTable(Chessman);
        return false;
    }

    /// <summary>
    /// Finds a five-cell window through p, on any line and at any offset, lying on the board with
    /// no opponent stone and exactly one empty cell, and returns that empty cell; (width + 1,
    /// height + 1) means none was found.
    /// </summary>
    private Point IfFour(Point p, int Chessman)
    {
        if (ABBoard[p.X, p.Y] != Chessman)
            return new Point(width + 1, height + 1);
        int[] xStep = { 0, 1, 1, 1 };
        int[] yStep = { 1, -1, 0, 1 };
        int OpponentChessman = (Chessman == 1) ? 2 : 1;
        for (int line = 0; line <= 3; line++)
        {
            for (int offset = 0; offset <= 4; offset++)
            {
                // n counts down from 5 per empty cell and is zeroed by an opponent stone, so n ==
                // 4 means exactly one empty; a second empty ends the window at once.
                int n = 5;
                Point pn = new Point(0, 0);
                //out of range check
                if (p.X + (-offset) * xStep[line] >= width || p.X + (-offset) * xStep[line] < 0 || p.Y + (-offset) * yStep[line] >= width || p.Y + (-offset) * yStep[line] < 0 ||
                    p.X + (4 - offset) * xStep[line] >= width || p.X + (4 - offset) * xStep[line] < 0 || p.Y + (4 - offset) * yStep[line] >= width || p.Y + (4 - offset) * yStep[line] < 0)
                    continue;
                //calculate one line
                for (int i = -offset; i <= 4 - offset; i++)
                {
                    if (ABBoard[p.X + i * xStep[line], p.Y + i * yStep[line]] == OpponentChessman)
                    {
                        n = 0;
                        break;
                    }
                    else if (ABBoard[p.X + i * xStep[line], p.Y + i * yStep[line]] == 0)
                    {
                        n--;
                        if (n < 4)
                            break;
                        else
                            pn = new Point(p.X + i * xStep[line], p.Y + i * yStep[line]);
                    }
                }
                //find one path
                if (n == 4)
                    return pn;
            }
        }
        return new Point(width + 1, height + 1);
    }

    /// <summary>
    /// Builds attack candidates for Chessman in two passes over five-cell windows centred on each
    /// cell. The first pass looks for a window with no own stone and a single empty cell, its other
    /// four cells being opponent stones or blocks, and returns at once with that cell alone, or
    /// with nothing if the cell just past the window's opposite end is also empty. Otherwise the
    /// second pass adds, for each window with no opponent stone and one or two empties, a pair of
    /// cells, so the list always has even length.
    /// </summary>
    private ArrayList GenerateVCFLocation(int Chessman)
    {
        int[] xStep = { 0, 1, 1, 1 };
        int[] yStep = { 1, -1, 0, 1 };
        int OpponentChessman = (Chessman == 1) ? 2 : 1;
        ArrayList Path = new ArrayList();
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
            {
                if (ABBoard[x, y] == Chessman) continue;
                for (int line = 0; line <= 3; line++)
                {
                    // n == 4 after the scan means exactly one empty cell and no own stone in the
                    // window.
                    int n = 5;
                    Point p1 = new Point(0, 0), p2 = new Point(0, 0);
                    //out of range check
                    if (x + 2 * xStep[line] >= width || x + 2 * xStep[line] < 0 || y + 2 * yStep[line] >= height || y + 2 * yStep[line] < 0 ||
                        x - 2 * xStep[line] >= width || x - 2 * xStep[line] < 0 || y - 2 * yStep[line] >= height || y - 2 * yStep[line] < 0)
                        continue;
                    //calculate livetwo
                    for (int i = -2; i <= 2; i++)
                    {
                        if (ABBoard[x + i * xStep[line], y + i * yStep[line]] == Chessman)
                        {
                            n = 0;
                            break;
                        }
                        else if (ABBoard[x + i * xStep[line], y + i * yStep[line]] == 0)
                        {
                            n--;
                            if (n < 4)
                                break;
                            else
                            {
                                p1 = new Point(x + i * xStep[line], y + i * yStep[line]);
                                if (i == -2)
                                {
                                    if (x + 3 * xStep[line] < width && x + 3 * xStep[line] >= 0 && y + 3 * yStep[line] < height && y + 3 * yStep[line] >= 0)
                                        p2 = new Point(x + 3 * xStep[line], y + 3 * yStep[line]);
                                }
                                else if (i == 2)
                                    if (x - 3 * xStep[line] < width && x - 3 * xStep[line] >= 0 && y - 3 * yStep[line] < height && y - 3 * yStep[line] >= 0)
                                        p2 = new Point(x - 3 * xStep[line], y - 3 * yStep[line]);
                            }
                        }
                    }
                    //find multi path no.1.
                    if (n == 4)
                    {
                        //check red line
                        if (p2.X != 0 || p2.Y != 0)
                            if (ABBoard[p2.X, p2.Y] == 0)
                                return new ArrayList();
                        Path.Add(p1);
                        return Path;
                    }

                }
            }
        //Find another path
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
            {
                if (ABBoard[x, y] == OpponentChessman) continue;
                for (int line = 0; line <= 3; line++)
                {
                    int n = 5;
                    Point p1 = new Point(0, 0), p2 = new Point(0, 0);
                    //out of range check
                    if (x + 2 * xStep[line] >= width || x + 2 * xStep[line] < 0 || y + 2 * yStep[line] >= height || y + 2 * yStep[line] < 0 ||
                        x - 2 * xStep[line] >= width || x - 2 * xStep[line] < 0 || y - 2 * yStep[line] >= height || y - 2 * yStep[line] < 0)
                        continue;
                    //calculate live three
                    for (int i = -2; i <= 2; i++)
                    {
                        // An opponent stone in the window rules it out for our attack.
                        if (ABBoard[x + i * xStep[line], y + i * yStep[line]] == OpponentChessman)
                        {
                            n = 0;
                            break;
                        }
                        else if (ABBoard[x + i * xStep[line], y + i * yStep[line]] == 0)
                        {
                            // A third empty cell leaves too few stones for a threat, so the window
                            // is dropped.
                            n--;
                            if (n < 3)
                                break;
                            else
                            {
                                if (p1.X == 0 && p1.Y == 0)
                                    p1 = new Point(x + i * xStep[line], y + i * yStep[line]);
                                else
                                    p2 = new Point(x + i * xStep[line], y + i * yStep[line]);
                            }
                        }
                    }
                    //find multi path no.2.
                    if (n == 3 || n == 4)
                    {
                        // n == 3: two empties p1 and p2 with three other cells, so either empty is
                        // the move and the other the reply; n == 4: a single empty, listed as both
                        // cells of its pair. The same window is seen from several centres, so
                        // pairs can repeat.
                        Path.Add(p1);
                        Path.Add(n == 3 ? p2 : p1);
                    }
                }
            }
        return Path;
    }

    /// <summary>
    /// Tries each empty cell within two steps of an occupied cell as a Chessman stone and keeps it
    /// when the other side then has no win by fours within depth 5; an empty list also comes back
    /// when the time check below fires.
    /// </summary>
    private ArrayList GenerateDefendVCFLocation(int Chessman)
    {
        int[] xStep = { 0, 1, 1, 1 };
        int[] yStep = { 1, -1, 0, 1 };
        ArrayList Path = new ArrayList();
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
            {
                if (ABBoard[x, y] != 0) continue;
                bool find = false;
                for (int line = 0; line <= 3; line++)
                {
                    for (int i = 1; i <= 2; i++)
                    {
                        int xn = x + xStep[line] * i, yn = y + yStep[line] * i;
                        //check if out of range
                        if (xn >= width || yn < 0 || yn >= height)
                        {
                            break;
                        }
                        if (ABBoard[xn, yn] != 0)
                        {
                            find = true;
                            break;
                        }
                    }
                    if (find) break;

                    for (int i = -1; i >= -2; i--)
                    {
                        int xn = x + xStep[line] * i, yn = y + yStep[line] * i;
                        if (xn < 0 || yn < 0 || yn >= height)
                        {
                            break;
                        }
                        if (ABBoard[xn, yn] != 0)
                        {
                            find = true;
                            break;
                        }
                    }
                    if (find) break;
                }
                if (!find)
                    continue;
                ABBoard[x,y] = Chessman;
                bool returnvalue = VCF(Chessman == 1 ? 2 : 1, 5);
                ABBoard[x,y] = 0;
                if (watch.Elapsed.Milliseconds >= 0.2 * TimeSetting)
                    return new ArrayList();
                if (!returnvalue)
                    Path.Add(new PointAndMark(0, new Point(x,y)));
            }
        return Path;
    }

    /// <summary>
    /// The key is each ABBoard cell value written in x-then-y order, one digit per cell, e.g. 225
    /// characters on 15×15; the value stored is ChessmanNumber, and an existing key is left as it
    /// is.
    /// </summary>
    private void AddABBoardToHashTable(int Chessman)
    {
        //copy ABBoard to return it to a string
        string s = "";
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                s += (ABBoard[x, y].ToString());
            }
        }
        //Add to list
        if (!VCFTable[Chessman].ContainsKey(s))
            VCFTable[Chessman].Add(s, ChessmanNumber);
    }

    /// <summary>
    /// Builds its key exactly as AddABBoardToHashTable does, so that stored failures are found
    /// again.
    /// </summary>
    private bool HashTableContainsThisSituation(int Chessman)
    {
        //copy ABBoard to return it to a string
        string s = "";
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                s += (ABBoard[x, y].ToString());
            }
        }
        //Search the table
        if (VCFTable[Chessman].ContainsKey(s))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Callers pass i + 1 with i ≥ 0, so N is positive and N % 2 is 0 or 1.
    /// </summary>
    private static bool IsOdd(int N)
    {
        return N % 2 == 1 ? true : false;
    }

    public override void brain_end()
    {
    }

    public override void brain_eval(int x, int y)
    {
    }

	/// <summary>
	/// Identification string sent to the manager when asked.
	/// </summary>
	public override string brain_about
    {
        get
        {
            return "name=\"Monkey Gomoku\", author=\"ValnoVan\", version=\"1.1\", country=\"China\"";
        }
    }

    #endregion
}
