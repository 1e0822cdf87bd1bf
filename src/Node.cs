/*
 * Holds a text, a graphic and an ordered list of follow-on nodes, each paired with a string in a
 * dictionary. add_available appends one and returns this for chaining, while get_next and
 * get_current_option read the list through one shared private cursor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SilverArcade.SilverSprite.Graphics;

namespace erutnevdAtxeT
{
    class Node
    {
        public LinkedList<Node> available;
        public Dictionary<Node, String> partial_dict;
        public String text;
        public Texture2D graphic;
                
        private LinkedListNode<Node> cursor;

        public Node() { }

        public Node(string text, Texture2D graphic)
        {
            this.text = text;
            this.graphic = graphic;
            this.available = new LinkedList<Node>();
            this.partial_dict = new Dictionary<Node, string>();
        }

        public Node add_available(Node node, string partial)
        {
            available.AddLast(node);
            // Adding the same node twice appends it twice to the list, but the dictionary keeps
            // only the last string.
            partial_dict[node] = partial;
            return this;
        }

        // This advances the cursor
        public Node get_next() { 
            if( available.Count == 0 ) return null;
            // Wraps around: with A then B, successive calls return A, B, A.
            if (cursor == null || null == cursor.Next) cursor = available.First;
            else cursor = cursor.Next;
            return cursor.Value;
        }

        // This is non-destructive
        public Node get_current_option()
        {
            if (available.Count == 0) return null;
            if (null == cursor) cursor = available.First;
            return cursor.Value;
        }
    }
}
