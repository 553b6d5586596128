/*
 * Reports task lifecycle events as analytics strings made of a tag, a separator, a left brace, an
 * optional task name, the state and a right brace. Each handler remembers the task's parameters
 * and sends its state. When a new task starts while the previous one is still in START, or when
 * the component is destroyed in that state, the previous task is first reported as ABANDONED.
 */
using System.Text;
using UnityEngine;

public class SOLTAZOAnalytics : MonoBehaviour, ITaskEventsHandler {
	StringBuilder builder;
	int startRemoveIndex;
	#region PRIVATE
	TaskParams prevPrms;
	#endregion PRIVATE

	#region PUBLIC
	public string MessageTag = "SOLTAZO";
	public string SeparateTag = ":";
	public string LeftSeparateMsg = "{ ";
	public string RightSeparateMsg = " }";
	public string SeparateBetweenMsg = " ";
	public bool AddTypeMission = true;
	public int BeginCapacity = 100;
	#endregion PUBLIC

	/// <summary>
	/// Writes the fixed prefix once and records where it ends, so changing the tag or separators in
	/// the inspector after Awake has no effect.
	/// </summary>
	void OnStartOptimise() {
		builder.Append( MessageTag ).Append( SeparateTag ).Append( LeftSeparateMsg );
		startRemoveIndex = builder.Length;
	}
	#region MONO_BEHAVIOUR
	void Awake() {
		builder = new StringBuilder( BeginCapacity );
		OnStartOptimise();
	}

	void OnDestroy() {
		Check();
	}
	#endregion MONO_BEHAVIOUR

	#region ITaskEventsHandler
	public void OnStart( TaskParams prms ) {
		InnertHandler( ref prms );
	}

	public void OnFail( TaskParams prms ) {
		InnertHandler( ref prms );
	}

	public void OnCancel( TaskParams prms ) {
		InnertHandler( ref prms );
	}

	public void OnComplete( TaskParams prms ) {
		InnertHandler( ref prms );
	}

	public void OnError( TaskParams prms ) {
		InnertHandler( ref prms );
	}
	#endregion ITaskEventsHandler

	/// <summary>
	/// Appends onto the prefix, copies the full text, then trims back to startRemoveIndex so the
	/// prefix is reused. With the defaults, name "Intro" and state "S" give "SOLTAZO:{ Intro S }".
	/// </summary>
	void SendMessage( string nameM, string stateM ) {
		if ( AddTypeMission ) {
			builder.Append( nameM ).Append( SeparateBetweenMsg );
		}
		builder.Append( stateM ).Append( RightSeparateMsg );
		string result = builder.ToString( 0, builder.Length );
		builder.Remove( startRemoveIndex, builder.Length - startRemoveIndex );
		if ( string.IsNullOrEmpty( result ) ) {
			return;
		}
		UserAnalytics.PushMessageSent( result );
	}

	void Check() {
		if ( prevPrms.State == TaskDefStates.START ) {
			SendMessage( prevPrms.Name, TaskDefStates.ABANDONED.ToString() );
		}
	}

	void InnertHandler( ref TaskParams prms ) {
		if ( prms.State == TaskDefStates.START ) {
			Check();
		}
		prevPrms = prms;
		SendMessage( prevPrms.Name, TaskParams.GetStateString( prms.State ) );
	}
}
