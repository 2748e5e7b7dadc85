// The match-three game states, in the order a turn goes through them. The player's turn goes by several names in the
// code (idle board, booster ready again, turn for the combo suggestion, tutorial's player action): one state.
public enum GameState
{
    ON_BEFORE_START,
    ON_START,
    ON_AFTER_START,
    ON_ANIMATION,
    ON_PLAYER_CHOOSE,
    ON_IDLE = ON_PLAYER_CHOOSE,
    PLAYER_SWAP_AND_BOOST = ON_PLAYER_CHOOSE,
    MOVE = ON_PLAYER_CHOOSE,
    ON_TURN = ON_PLAYER_CHOOSE,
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
