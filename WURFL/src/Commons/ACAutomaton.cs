using System;
using System.Collections.Generic;

namespace WURFL.Commons {
    // Implements an Aho-Corasick automaton to provide a means of
    // substring matching over a corpus.
    public class ACAutomaton {

        #region Nested Types
        // This is a simple utility class for encapsulating
        // the logic of building the automaton from a word list.
        private class State {
            private State failNode;
            private bool marker;
            private SortedList<char, State> children;

            private void Init(bool marker) {
                this.marker = marker;
                this.failNode = null;
                this.children = new SortedList<char, State>();
            }

            public State() {
                this.Init(false);
            }

            public State(bool marker) {
                this.Init(marker);
            }

            /// <summary>
            /// Because the children are kept in a SortedList, Children and TransitionChars come out
            /// in ascending char order, matched by index.
            /// </summary>
            public IList<State> Children {
                get {
                    return children.Values;
                }
            }

            public IList<Char> TransitionChars {
                get {
                    return children.Keys;
                }
            }

            public State FailNode {
                get {
                    return this.failNode;
                }
                set {
                    this.failNode = value;
                }
            }

            /// <summary>
            /// Assumes s is non-empty, since s[0] is read straight away. The constructor skips
            /// empty strings for this reason.
            /// </summary>
            public void Insert(String s) {
                State child;
                bool childExists = this.children.TryGetValue(s[0], out child);
                if (!childExists) {
                    if (s.Length == 1) {
                        // if we have no children, create a new one
                        // and mark it as a word when we add it.
                        State leaf = new State(true);
                        this.children.Add(s[0], leaf);
                    } else {
                        // if we have no children, create a new one
                        // and add the remainder of the string to it.
                        State newChild = new State(false);
                        this.children.Add(s[0], newChild);
                        newChild.Insert(s.Substring(1));
                    }
                } else {
                    // if we have children, then follow the transition, and keep adding
                    // inserting the remainder of the current string, if it is non-empty;
                    // else the word ends at the existing child, which is marked.
                    if (s.Length > 1) {
                        child.Insert(s.Substring(1));
                    } else {
                        child.marker = true;
                    }
                }
            }

            public SortedList<Char, State> ChildMap {
                get {
                    return this.children;
                }
            }

            public bool IsMarked {
                get {
                    return this.marker;
                }
            }

            public int NumberOfChildren {
                get {
                    return this.children.Count;
                }
            }

            public State NodeFromEdgeLabel(char c) {
                State stateForChar;
                if (!this.children.TryGetValue(c, out stateForChar)) {
                    return null;
                } else {
                    return stateForChar;
                }
            }
        }
        #endregion

        #region Fields (4) 
        private int[] failNodes;

        private bool[] markers;
        // this encoding enables us to use an un-nested
        // array data structure to encode a tree of state
        private char[][] childrenChars;
        private int[][] childrenMoves;
        #endregion Fields 

        #region Constructors (1) 
        public ACAutomaton(IList<String> inputStrings) {
            List<State> linearForm = new List<State>();
            State root = new State();

            // first we add all of the input strings to a trie data-structure.
            foreach (String s in inputStrings) {
                // Empty strings are dropped. An empty list therefore gives a root with no
                // children, and every Contains call returns false.
                if (s.Length > 0) {
                    root.Insert(s);
                }
            }

            // we use breadth-first search to construct the automaton, using
            // the values we have just inserted into the trie.
            {
                Queue<State> bfsQueue = new Queue<State>();

                // load our initial states into the BFS.
                root.FailNode = root;
                linearForm.Add(root);
                foreach (State node in root.Children) {
                    // Depth-1 states always fail to the root: the longest proper suffix of a
                    // one-char prefix is empty.
                    node.FailNode = root;
                    bfsQueue.Enqueue(node);
                }

                // determine the fail node for each level of the automaton.
                State currentState, tempState, tempState0;
                while (bfsQueue.Count != 0) {
                    currentState = bfsQueue.Dequeue();
                    tempState = null;
                    tempState0 = null;
                    linearForm.Add(currentState);

                    // build the various edges from the current node.
                    // also, calculate the fail node for the current node, by
                    // walking back up the tree until we find a node that has
                    // an appropriate child.
                    foreach (Char s in currentState.TransitionChars) {
                        tempState = currentState.NodeFromEdgeLabel(s);
                        // Queueing children before their fail links are set is fine. A child's
                        // fail link is read only when that child is dequeued, after its parent's
                        // loop has set it.
                        bfsQueue.Enqueue(tempState);
                        tempState0 = currentState.FailNode;

                        // Walk fail links until a state has an edge on s. Fail links point to
                        // shallower states, which BFS has already processed.
                        while (tempState0.NodeFromEdgeLabel(s) == null && tempState0 != root) {
                            tempState0 = tempState0.FailNode;
                        }
                        // At the root, a non-null result may be the node's own root child. This
                        // only happens for depth-1 nodes, which are not processed here.
                        State newFailNode = tempState0.NodeFromEdgeLabel(s);
                        if (newFailNode != null) {
                            tempState.FailNode = newFailNode;
                        } else {
                            tempState.FailNode = root;
                        }
                    }
                }

                // we use a simple series of arrays to encode the automaton.
                this.failNodes = new int[linearForm.Count];
                this.markers = new bool[linearForm.Count];
                this.childrenChars = new char[linearForm.Count][];
                this.childrenMoves = new int[linearForm.Count][];
                {
                    for (int i = 0; i < linearForm.Count; i++) {
                        State node = linearForm[i];
                        // IndexOf is a linear search, so building the arrays is quadratic in the
                        // number of states. Index 0 is always the root.
                        this.failNodes[i] = linearForm.IndexOf(node.FailNode);
                        // a state also ends a word if its fail state does; fail states
                        // are shallower and thus already encoded in breadth-first order.
                        this.markers[i] = node.IsMarked || (i > 0 && this.markers[this.failNodes[i]]);
                        SortedList<Char, State> children = node.ChildMap;
                        // Row i lists state i's edge chars in ascending order, and
                        // childrenMoves[i][j] gives the target state for childrenChars[i][j].
                        this.childrenChars[i] = new char[children.Count];
                        this.childrenMoves[i] = new int[children.Count];
                        int j = 0;
                        foreach (var c in children) {
                            this.childrenChars[i][j] = c.Key;
                            this.childrenMoves[i][j] = linearForm.IndexOf(c.Value);
                            j++;
                        }
                    }
                }
            }
        }
        #endregion Constructors 

        #region Methods (4) 
        public bool ContainsLowerCase(String s) {
            return ContainsLowerCase(s.ToCharArray());
        }
        // use an ignore-case toLower comparison over the input array;
        // the automaton's words are expected to be lower case.
        public bool ContainsLowerCase(Char[] arr) {
            int state = 0;
            // Set when a transition on the current char is taken; it is reset before the next
            // char.
            bool wasLastCharQuotable = false;
            foreach (char c in arr) {
                // lowercase everything
                char lowerC = Char.ToLower(c);
                // Try an edge for the char; if there is none, follow fail links until one is found
                // or the root is reached. At the root the char is skipped.
                while (true) {
                    char[] possibleMoves = this.childrenChars[state];
                    for (int i = 0; i < possibleMoves.Length; i++) {
                        // if we find a correct transition character first
                        // take it. otherwise, hop to a fail state
                        if (possibleMoves[i] == lowerC) {
                            state = this.childrenMoves[state][i];
                            // A marked state means some word ends at this char, so the scan stops
                            // on the first match.
                            if (this.markers[state]) {
                                return true;
                            }
                            wasLastCharQuotable = true;
                        }
                        if (wasLastCharQuotable) {
                            break;
                        }
                    }

                    // if we found a valid transition move, break out of the loop
                    // if we didn't, hop down a failure state.
                    if (wasLastCharQuotable || state == 0) {
                        break;
                    } else {
                        // State 0 is the root and is never followed to its fail, so the loop ends.
                        state = failNodes[state];
                    }
                }

                if (wasLastCharQuotable) {
                    wasLastCharQuotable = false;
                }
            }
            // we are guaranteed not to find a result, because we would return
            // inside the loop in that case.
            return false;
        }

        public bool Contains(String s) {
            return Contains(s.ToCharArray());
        }

        /// <summary>
        /// This overload compares chars exactly, with no case folding.
        /// </summary>
        public bool Contains(Char[] arr) {
            int state = 0;
            bool wasLastCharQuotable = false;
            foreach (char c in arr) {
                while (true) {
                    char[] possibleMoves = this.childrenChars[state];
                    for (int i = 0; i < possibleMoves.Length; i++) {
                        // if we find a correct transition character first
                        // take it. otherwise, hop to a fail state
                        if (possibleMoves[i] == c) {
                            state = this.childrenMoves[state][i];
                            if (this.markers[state]) {
                                return true;
                            }
                            wasLastCharQuotable = true;
                        }
                        if (wasLastCharQuotable) {
                            break;
                        }
                    }
                    // if we found a valid transition move, break out of the loop
                    // if we didn't, hop down a failure state.
                    if (wasLastCharQuotable || state == 0) {
                        break;
                    } else {
                        state = failNodes[state];
                    }
                }

                if (wasLastCharQuotable) {
                    wasLastCharQuotable = false;
                }
            }
            // we are guaranteed not to find a result, because we would return
            // inside the loop in that case.
            return false;
        }
        #endregion Methods 
    }
}
