/*
 * Keeps undo and redo stacks of operations, each a list of messages, and recording a new operation
 * clears redo. Undo or redo pops the newest step from one stack, pushes the reflect() of each of
 * its messages onto the other stack, and returns the popped messages.
 */
using System.Collections.Generic;

public class UndoRedoController {
	// 一つの操作を一つのリストとして積む
	private List<List<BeMessage>> undoSteps = new List<List<BeMessage>>();
	private List<List<BeMessage>> redoSteps = new List<List<BeMessage>>();
	
	
	public bool IsExistUndoMessage {
		get {
			return undoSteps.Count > 0;
		}
	}
	public bool IsExistRedoMessage {
		get {
			return redoSteps.Count > 0;
		}
	}
	
	
	public void addMessage( BeMessage message ) {
		List<BeMessage> messages = new List<BeMessage>();
		messages.Add( message );
		addMessages( messages );
	}
	
	public void addMessages( List<BeMessage> messages ) {
		undoSteps.Add( messages );
		redoSteps.Clear();
	}
	
	public List<BeMessage> getUndoMassages() {
		return moveStep( undoSteps, redoSteps );
	}
	
	public List<BeMessage> getRedoMassages() {
		return moveStep( redoSteps, undoSteps );
	}
	
	
	// fromの最後の操作を取り出し、その逆をtoに積む
	private List<BeMessage> moveStep( List<List<BeMessage>> from, List<List<BeMessage>> to ) {
		// The source stack must not be empty, or indexing at -1 throws; callers check
		// IsExistUndoMessage or IsExistRedoMessage first.
		List<BeMessage> step = from[from.Count-1];
		from.RemoveAt( from.Count-1 );
		List<BeMessage> reflected = new List<BeMessage>();
		foreach( BeMessage m in step ) {
			reflected.Add( m.reflect() );
		}
		to.Add( reflected );
		return step;
	}
}
