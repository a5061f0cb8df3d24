/*
 * These tests drive the Sender and Receiver pair in the race level. The sender moves from the
 * Horizontal and Vertical axes and drops its packetLossRate share of packets. The receiver must
 * reach the sender's position and rotation under each move mode. Packets are also fed straight to
 * Receive as '#'-separated text, whose first four fields the tests read as a packet number and x,
 * y, z.
 */
using System;
using UnityEngine;
using Xunit;

public class NetworkTests {
	[Fact]
	public void SenderMovesWithTheAxesAndDropsItsLossShare() {
		Game.Load(1, "Teleport");
		Sender sender = Game.Find<Sender>("Sender");
		Scenes.Set(sender, "packetLossRate", 0.5f);
		Input.axes["Horizontal"] = 1;
		Input.axes["Vertical"] = -1;
		float last = 1;
		int received = 0;
		// 300 frames make 5 s, so a final position of 75 on each axis means 15 units per second.
		// Packets are counted as changes in the receiver's packet number, and about half of
		// roughly 100 sent are expected to arrive.
		for (int i = 0; i < 300; i++) {
			Program.Play(1 / 60f);
			float packet = (float)Scenes.Get(sender.receiver, "currPacketNum");
			if (packet != last) received++;
			last = packet;
		}
		Assert.Equal(new Vector3(75, 0, -75), sender.transform.position);
		Assert.InRange((double)Scenes.Get(sender, "packetNum"), 95, 102);
		Assert.InRange(received, 30, 70);
	}

	[Theory]
	[InlineData("Teleport")]
	[InlineData("Extend")]
	[InlineData("Calculate")]
	public void ReceiverComesToTheSendersPosition(string moveMode) {
		Game.Load(1, moveMode);
		Sender sender = Game.Find<Sender>("Sender");
		sender.transform.rotation = Quaternion.Euler(0, 90, 0);
		Input.axes["Horizontal"] = 1;
		Program.Play(1);
		Input.axes["Horizontal"] = 0;
		Program.Play(1);
		Assert.Equal(-15, sender.transform.position.z, 3);
		Assert.Equal(-15, sender.receiver.transform.position.z, 1);
		Assert.Equal(sender.transform.rotation.y, sender.receiver.transform.rotation.y, 3);
		Assert.Equal(sender.transform.rotation.w, sender.receiver.transform.rotation.w, 3);
	}

	[Fact]
	public void ARepeatedPacketNumberCountsAsOnePacket() {
		Game.Load(1);
		// With every sender packet lost, only the two injected packets reach the receiver, and
		// they share number 1.
		Scenes.Set(Game.Find<Sender>("Sender"), "packetLossRate", 1f);
		Receiver receiver = Game.Find<Receiver>("Receiver");
		receiver.Receive("1#0#0#1#0#0#0#1#");
		Program.Play(0.1f);
		Assert.Equal(1, receiver.transform.position.z);
	}

	[Fact]
	public void TeleportTakesTheReceivedFieldsAndDropsALastOneWithoutHash() {
		Game.Load(1, "Teleport");
		Receiver receiver = Game.Find<Receiver>("Receiver");
		receiver.Receive("1#2#3#4#0#0#0.5");
		Assert.Equal(new Vector3(2, 3, 4), receiver.transform.position);
		// "0.5" has no closing '#', so it is dropped and w stays 0.
		Assert.Equal(new Quaternion(0, 0, 0, 0), receiver.transform.rotation);
		Assert.Throws<FormatException>(() => receiver.Receive("2#north#"));
	}
}
