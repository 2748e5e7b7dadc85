// The match-three game states, in the order a turn goes through them.
public enum GameState
{
    ON_BEFORE_START,
    ON_START,
    ON_AFTER_START,
    ON_ANIMATION,
    ON_IDLE,
    ON_PLAYER_CHOOSE,
    PLAYER_SWAP_AND_BOOST,
    MOVE,
    ON_TURN,
    ON_EXPLODE,
    ON_SPECIAL_EFFECT,
    ON_EXTRA_BOMB,
    ON_RESHUFFLE,
    ON_PAUSE,
    ON_FINISHING,
    ON_SUCCESS,
    ON_WIN,
    ON_LOSE
}
