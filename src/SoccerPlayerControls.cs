/*
 * InControl action set naming every soccer input as a PlayerAction. The constructor only creates
 * the actions; no bindings to keys or controller buttons are added here.
 */
using InControl;


public class SoccerPlayerControls : PlayerActionSet
{
	public PlayerAction Left;
	public PlayerAction Right;
	public PlayerOneAxisAction Walk;
	public PlayerAction Jump;
	public PlayerAction Tackle;
	public PlayerAction Evade;
	public PlayerAction TackleEvade;
	public PlayerAction Header;
	public PlayerAction Airkick;
	public PlayerAction HeaderAirkick;
	public PlayerAction Shoot;
	public PlayerAction Sprint;
	public PlayerAction TakeBall;
	public PlayerAction Spin;
	public PlayerAction TakeBallSpin;
	public PlayerAction Confirm;
	public PlayerAction Back;
	/// <summary>
	/// Start and Pause are read by SoccerDuel to open and close its pause overlay.
	/// </summary>
	public PlayerAction Start;
	public PlayerAction Pause;

	public SoccerPlayerControls() {
		Left = CreatePlayerAction( "Move Left" );
		Right = CreatePlayerAction( "Move Right" );
		// Walk reads Left as the negative and Right as the positive side of one axis, so it ranges
		// from -1 to 1.
		Walk = CreateOneAxisPlayerAction( Left, Right );
		Jump = CreatePlayerAction("Jump");
		Tackle = CreatePlayerAction("Tackle");
		Evade = CreatePlayerAction("Evade");
		TackleEvade = CreatePlayerAction("TackleEvade");
		Header = CreatePlayerAction("Header");
		Airkick = CreatePlayerAction("Airkick");
		HeaderAirkick = CreatePlayerAction("HeaderAirkick");
		Shoot = CreatePlayerAction("Shoot");
		Sprint = CreatePlayerAction("Sprint");
		TakeBall = CreatePlayerAction("TakeBall");
		Spin = CreatePlayerAction("Spin");
		TakeBallSpin = CreatePlayerAction("TakeBallSpin");
		Confirm = CreatePlayerAction ("Confirm");
		Back = CreatePlayerAction ("Back");
		Start = CreatePlayerAction ("Start");
		Pause = CreatePlayerAction ("Pause");
	}
}
