using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Maybe;

namespace GaldeRex.Extensions.AStar {
using GaldeRex.PriorityQueue; // inside the namespace, so that it wins over System.Collections.Generic.PriorityQueue (.NET 6+)
/// <summary>
/// A* over Vector3Int cells. The whole search runs inside the constructor; results are read
/// afterwards from came_from and cost_so_far.
/// </summary>
public class AStarSearch {
    public Dictionary<Vector3Int, Vector3Int> came_from { get; private set; } = new Dictionary<Vector3Int, Vector3Int>();
    public Dictionary<Vector3Int, int> cost_so_far { get; private set; } = new Dictionary<Vector3Int, int>();
    
    private Vector3Int goal;
    private Vector3Int start;
    private int overflow_tolerance;
    private Func<Vector3Int, Vector3Int, IEnumerable<Vector3Int>> get_valid_neighbours;
    private Func<Vector3Int, Vector3Int, int> get_edge_cost;

    /// <summary>
    /// Constructor responsible for creating an AStar search to move from _start to _goal 1 step at a time,
    /// it is expected that the _get_valid_neighbours function being passed in will already account for anything a pathfinder should avoid (walls, other characters?, etc)
    /// but anything else you may want at a lower cost may be implemented through _get_edge_cost
    /// </summary>
    /// <param name="_start"> The starting point of the search </param>
    /// <param name="_goal"> The ending point of the search </param>
    /// <param name="_get_valid_neighbours"> A function that provides valid neighbours of a position when given 2 Vector3Int (first being a passed in value specifying an adjacency position, second being the goal position) </param>
    /// <param name="_get_edge_cost"> A function that provides the cost of moving one step in a specific direction when given 2 Vector3Int (first being a position, second being one of its valid neighbours)
    /// if you don't provide some its easier to set it to this function if it's not needed since then you don't have to make a new function: (x, y) => 1 </param>
    /// <param name="_overflow_tolerance"> How high the stack will be allowed to grow until it determines the goal is unreachable </param>
    public AStarSearch(Vector3Int _start, Vector3Int _goal, Func<Vector3Int, Vector3Int, IEnumerable<Vector3Int>> _get_valid_neighbours, Func<Vector3Int, Vector3Int, int> _get_edge_cost, int _overflow_tolerance = 100000) {
        get_valid_neighbours = _get_valid_neighbours;
        get_edge_cost = _get_edge_cost;
        overflow_tolerance = _overflow_tolerance;

        // A virtual call from the constructor: an override runs before the derived class's
        // constructor body, so its own fields are not yet set.
        establishMove(_start, _goal);
    }

    /// <summary>
    /// This function exists if you want to have this search setup the moving in a different manner than moving to it immediately
    /// I wasn't feeling super creative so this really only exists as a suggestion on how you might extend this behaviour (see AStarSearch as an example).
    /// </summary>
    /// <param name="_start"> The starting point of the search </param>
    /// <param name="_goal"> The ending point of the search </param>
    protected virtual void establishMove(Vector3Int _start, Vector3Int _goal) {
        moveToGoal(_start, _goal);
    }

    /// <summary> This function processes the helper functions to move from _start to _goal and move immediately to _goal </summary>
    /// <param name="_start"> The starting point of the search </param>
    /// <param name="_goal"> The ending point of the search </param>
    private void moveToGoal(Vector3Int _start, Vector3Int _goal) {
        start = _start;
        goal = _goal;
        
        PriorityQueue <Vector3Int, int> frontier = new PriorityQueue<Vector3Int, int>();
        frontier.Enqueue(_start, 0);

        // The start links to itself, so goalFound is true when start equals goal, and getPath's
        // walk stops there.
        came_from[_start] = _start;
        cost_so_far[_start] = 0;

        int overflow = 0;

        while (frontier.Count > 0) { // while there's still more options to search (remember, this is builds a search tree looking for _goal!)
            Vector3Int current = frontier.Dequeue();
            
            // The goal is tested when dequeued rather than when enqueued, so a cheaper route found
            // later can still replace its cost and parent first.
            if (current.Equals(_goal)) { // found our path :O
                return;
            }

            // Counts expansions, not stack depth. With the default 100000, 100001 cells can be
            // expanded and the next non-goal dequeue throws. If the frontier empties first, the
            // loop just ends and goalFound stays false.
            if (overflow > overflow_tolerance) {
                throw new StackOverflowException("A* is overflowing - probably stuck!");
            }
            overflow++; // I don't have the ability to tell whether we will finish in a reasonable amount of steps, this acts as a check that we haven't been going around for too goddam long (we're stuck)
            // Nothing marks cells as closed, so a cell enqueued again at lower cost is expanded
            // again and counts toward overflow again.
            foreach (var next in get_valid_neighbours(current, _goal)) { // scan for neighbours near the current position
                int new_cost = cost_so_far[current] + get_edge_cost(current, next); // increment cost depending on how valuable this step is to make
                // Strict less-than keeps the first route found when costs tie.
                if (!cost_so_far.ContainsKey(next) || new_cost < cost_so_far[next]) { // if this is our first step or it's cheaper than the alternatives
                    cost_so_far[next] = new_cost; // newly calculated cost
                    // The heuristic ignores z. Example: next (0,0,0) to goal (3,-2,5) adds 5.
                    int priority = new_cost + heuristic(next, _goal); // next step plus next step's heuristic
                    frontier.Enqueue(next, priority);
                    // A cheaper route overwrites the parent, so came_from always holds the best
                    // route found so far.
                    came_from[next] = current; // put the tile we're currently on into the came_from to establish where we're able to go - this is how the search tree is built
                }
            }
        }

    }


    /// <summary>
    /// A rudimentary heuristic (the Manhattan distance over x and y),
    /// please see A* documentation if you want to get a better understanding of how heuristics work or what they do.
    /// </summary>
    /// <param name="_a"> The current position </param>
    /// <param name="_b"> The target of the search (should be same as goal from when this search was kicked off) </param>
    public static int heuristic(Vector3Int _a, Vector3Int _b) {
        return Math.Abs(_a.x - _b.x) + Math.Abs(_a.y - _b.y);
    }


    public bool goalFound() {
        return came_from.ContainsKey(goal);
    }

    /// <summary>
    /// returns a boxed list of vector3ints that is a direct path from _start to the _goal when a goal has successfully been found
    /// it is expected that you will still check if the goal was found or not with goalFound()
    /// </summary>
    /// <returns> boxed list of Vector3Ints if a path was successfully found, empty box otherwise </returns>
    public Maybe<List<Vector3Int>> getPath() {
        if (!goalFound()) {
            return new Maybe<List<Vector3Int>>();
        }
        Vector3Int current = goal;
        List<Vector3Int> path = new List<Vector3Int>();
        // Relies on every parent chain leading back to start; when start equals goal the list
        // stays empty.
        while (current != start) {
            path.Add(current);
            current = came_from[current];
        }
        // After reversing, the list runs from the first step to the goal; start itself is not
        // included.
        path.Reverse();
        return path.maybe();
    }

    /// <summary>
    /// returns a boxed value representing the first step to pathfind to the goal, this is handy because a pathfinder is not expected to take multiple steps at once
    /// it is expected that you will still check if the goal was found or not with goalFound()
    /// </summary>
    /// <returns> boxed Vector3Int if a path was successfully found, empty box otherwise </returns>
    public Maybe<Vector3Int> getFirstStep() {
        // getPath rebuilds the whole path on each call, up to three times here. An empty path,
        // when start equals goal, gives no first step.
        if (!getPath().is_some) {
            return new Maybe<Vector3Int>();
        }
        else if (getPath().value.Count() <= 0) {
            return new Maybe<Vector3Int>();
        }
        return getPath().value.First().maybe();
    }
}
} // namespace GaldeRex.Extensions.AStar
