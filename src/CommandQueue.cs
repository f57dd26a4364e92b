/*
 * Runs only the front command on each call and dequeues it once Execute returns true, so later
 * commands wait their turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommandQueue : Queue<ICommand>
{
    public void ExecuteCommands()
    {
        if( this.Count > 0 )
        {
            ICommand lCommand = this.Peek();
            if( lCommand.Execute() )
                this.Dequeue();
        }
    }
}
