/*
 * One recorded voxel edit: the operation, the cell, and the colour before and after. reflect
 * builds the inverse edit that undo or redo applies.
 */
using UnityEngine;

public class BeMessage {
	private MessageOption option;
	private IntVector3 position;
	private int previousColor;
	private int afterColor;
	
	
	public BeMessage() {
	}
	public BeMessage( MessageOption op, IntVector3 pos, int beforeColor, int afterColor ) {
		option = op;
		position = pos;
		previousColor = beforeColor;
		this.afterColor = afterColor;
	}
	
	
	public MessageOption Option {
		get {
			return option;
		}
	}
	
	public IntVector3 Position {
		get {
			return position;
		}
	}
	
	/// <summary>
	/// Exposes only the after-colour; the before-colour is used only by reflect.
	/// </summary>
	public int ColorNumber {
		get {
			return afterColor;
		}
	}
	
	
	public void set( MessageOption op, IntVector3 pos, int beforeColor, int afterColor ) {
		option = op;
		position = pos;
		previousColor = beforeColor;
		this.afterColor = afterColor;
	}
	
	
	
	/// <summary>
	/// Swaps the before and after colours and inverts the operation, with -1 on the empty side,
	/// e.g. CREATE with after 3 becomes DELETE with before 3 and after -1.
	/// </summary>
	public BeMessage reflect() {
		switch( option ) {
		case MessageOption.CREATE:
			return new BeMessage(MessageOption.DELETE, position, afterColor, -1);
		case MessageOption.DELETE:
			return new BeMessage(MessageOption.CREATE, position, -1, previousColor);
		case MessageOption.CHANGE:
			return new BeMessage(MessageOption.CHANGE, position, afterColor, previousColor);
		default:
			Debug.Log( "BeMessage.reflect():this pattern is unassigned." );
			return new BeMessage(MessageOption.CREATE, new IntVector3(0,0,0), 1, 0);
		}
	}
}
