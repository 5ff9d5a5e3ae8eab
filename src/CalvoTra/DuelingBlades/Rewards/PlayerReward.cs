/*
 * Empty base type through which RewardPD exposes whichever reward it decoded.
 */
namespace CalvoTra.Duelingblades.Rewards {

    public class PlayerReward {
        
    }
}
