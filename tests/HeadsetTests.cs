/*
 * Feeds bytes to the game through the Headset pseudo-terminal and checks what reaches the player.
 * Packet frames a payload, and Send writes it, waits 100 ms and runs one frame, so every assertion
 * comes at least one frame after its write.
 */
using Xunit;

public class HeadsetTests : Headset
{
    [Fact]
    public void AttentionAndMeditationReachThePlayerAlsoAfterPlayAgain()
    {
        Player player = Connect();
        Send(Packet(0x02, 0, 0x04, 60, 0x05, 40));
        // Code 0x04 fills concentration and 0x05 fills meditation by the time Send returns.
        Assert.Equal((60f, 40f), (player.concentration, player.meditation));
        Frames(1);
        // A meditation of 40 gives 40 percent of maxBonusSpeed.
        Assert.Equal(0.4f * player.maxBonusSpeed, player.bonusSpeed);
        Load("End");
        Program.End.Play("Game");
        // Playing again from End makes a new Game, and readings still reach the new
        // Program.Player.
        Frames(3);
        Send(Packet(0x04, 90));
        Assert.Equal(90, Program.Player.concentration);
    }

    [Fact]
    public void ReaderDropsBadPacketsSkipsNoiseAndWaitsForSplitOnes()
    {
        Player player = Connect();
        byte[] bad = Packet(0x04, 11);
        // Raising the last byte breaks the checksum, so the packet is dropped.
        bad[^1]++;
        Send(bad);
        Send(0x01, 0x02);
        Assert.Equal(0, player.concentration);
        Send(Packet(0x04, 22));
        Assert.Equal(22, player.concentration);
        byte[] split = Packet(0x04, 33);
        // Cut after one SYNC, after both, and before the checksum.
        string printed = Printed(() =>
        {
            Send(split[..1]);
            Send(split[1..2]);
            Send(split[2..^1]);
        });
        Assert.Equal(22, player.concentration);
        Send(split[^1..]);
        Assert.Equal(33, player.concentration);
        Assert.DoesNotContain("Exception", printed);
    }

    [Fact]
    public void LongCodeValuesAreSteppedOverByTheirLength()
    {
        Player player = Connect();
        // The raw value's two bytes would read as attention 5 if they were taken for codes.
        Send(Packet(0x80, 2, 0x04, 0x05, 0x05, 50));
        Assert.Equal((0f, 50f), (player.concentration, player.meditation));
    }
}
