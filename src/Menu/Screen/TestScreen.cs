using System;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using RenroZo.Data;
using RenroZo.Display;
using RenroZo.Animation;
using RenroZo.Character;


namespace RenroZo.Menu.Screen
{
	public class TestScreen : BitmapScreen
	{
		PlayersOperator _Op;
		bool _IsPlayerAdded;

		/// <summary>
		/// 初期化
		/// </summary>
		public TestScreen ()
		{
			ChrController = new ChrController ( this );
			// Pool sizes here cap how many objects of each kind this screen can create, so four
			// characters per press fits PlayerObj = 4.
			DB.CreateInstance ( this, new QueueInitParameter
			{
				MotionList = 4,
				BitmapImageObj = 4,
				BitmapAnimationObj = 4,
				PlayerObj = 4,
				CircleMask = 0,
				StringDisplay = 0,
				SkillList = 4,
				PlayersOperator = 1,
				Shadow = 4
			}, true, true, false );

			DB.RegistCharacter ( "chr\\c004" );

		}

		public override void HandleInput ( InputState input )
		{
			base.HandleInput ( input );

			// The pool holds four players, so only the first A press spawns them.
			if ( input.IsButtonPress ( Buttons.A, null ) && !_IsPlayerAdded ) {
				_IsPlayerAdded = true;
				// An A press spawns four players at random x in [100,200) and z in [300,400), on
				// the ground plane y = 0.
				for ( int i = 0 ; i < 4 ; ++i ) {
					float x = Core.RenroZoMain.Random.Next ( 100, 200 );
					float y = 0;
					float z = Core.RenroZoMain.Random.Next ( 300, 400 );

					PlayerObj player = DB.GetCharacter ( "chr\\c004", BitmapCharacter.ChrType.Player, x, y, z, i ) as PlayerObj;
					Add ( player );
				}
			}

			if ( input.IsButtonPress ( Buttons.B, null ) ) {
				// B toggles a single operator: it is created on the first press and removed and
				// released on the next.
				if ( _Op == null ) {
					_Op = DB.GetPlayersOperator ( new Vector2 ( 1, 0 ) );
					Add ( _Op );
				} else {
					Remove ( _Op );
					_Op = null;
				}
			}
		}

	}
}
