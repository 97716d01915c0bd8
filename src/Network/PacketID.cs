/*
 * Lists the kinds of network packet as 16-bit values, with zero for an invalid packet.
 */
namespace Network
{

public enum PacketID : short
{
	Invalid = 0,
	/// <summary>
	/// Values count up by one from zero in declaration order, so inserting or reordering members
	/// shifts every later number.
	/// </summary>
	Ping,
	Version,
	Login,
	SoMeAuth,
	SaveData,
	AdminCommand,
	SyncConnectionInfos,
	SyncServerInfos,
	ClientsAlive,
	SubmitHighscore,
	GetHighscores,
	ListHighscores,
	AddHeatmap,
	GetHeatmaps,
	BattleList,
	GetBattle,
	AddBattle,
	SessionToken,
	UpdateMedals,
	TopMedalList,
	ConfigList,
	GetConfig,
	BroadcastGW, // Broadcast to all Gameworlds
};

}
