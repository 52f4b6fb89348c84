/*
 * Contract for a board creature. Besides Update and getY, it reports its tiles and movement, takes
 * proposed moves and turn ends, attaches or detaches its sprite, shadow and reflection on a given
 * node, and flags when it should be removed.
 */
using Sce.PlayStation.HighLevel.GameEngine2D;
using RalveBex.Framework.UI;

namespace RalveBex.Game.Puzzle.Creatures
{
	public interface Minion : GameObj, IHasY
	{
		int GetMinionType();

		void ProcessTurnOver();

		void ProcessPotentialMove(int dir, Minion m);

		Tile getEndofTurnTile();

		void removeReflection(Node node);

		void addReflection(Node node);

		void removeShadow(Node node);

		void addShadow(Node node);

		void removeSprite(Node node);

		void addSprite(Node node);

		Tile GetTile();

		Tile GetDestTile();

		int getMoveType();

		int getDirection();

		void setDestTile(Tile dest);

		bool setMoveType(int moveType, int dir, int expiry);

		bool pleaseRemoveMe();
	}
}
