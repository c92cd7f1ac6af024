/*
 * Checks config loading apart from the Hall harness. Each test gets its own temporary data path
 * and an empty config cache, and Dispose clears the cache again. One test shows a file written
 * under the persistent data path replacing the packaged login address once the cache is cleared.
 * The other reads the packaged VIP table and checks level lookup at its thresholds.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// 配置: 数据目录里下载的配置优先于包里的(Resources), VIP 档位按积分
public class ConfigTests : IDisposable
{
	public ConfigTests()
	{
		Engine.Reset();
		Engine.DataPath = Path.Combine(Path.GetTempPath(), "hall-cfg-" + Guid.NewGuid().ToString("N"));
		ConfigManage.ClearConfigInfo();
	}

	public void Dispose() { ConfigManage.ClearConfigInfo(); }

	[Fact]
	public void DownloadedConfigWinsOverPackagedOne()
	{
		GameConfig.ConfigInit();
		Assert.Equal("127.0.0.1", GameConfig.LoginIP[0]);

		// The downloaded settings file lives under the persistent data path, which is the per-test
		// temporary directory set in the constructor.
		string path = Path.Combine(Application.persistentDataPath, "game/hallurl_w");
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><root ver=\"2\"><LoginIP><string>127.0.0.2</string></LoginIP></root>");
		// Cleared before the second ConfigInit so the new file is read instead of the cached
		// settings.
		ConfigManage.ClearConfigInfo();
		GameConfig.ConfigInit();
		Assert.Equal("127.0.0.2", GameConfig.LoginIP[0]);
	}

	[Fact]
	public void VipLevelFollowsPointsThresholds()
	{
		VipConfig cfg = XMlDesSer.XmlDeserialize<VipConfig>(((TextAsset)Resources.Load("game/vipinfo")).text);
		// 599 lies below the first threshold and gives no level; 600 gives level 1; 99999 gives
		// level 4; the largest long still maps to level 6, and the level reached at 500000 has no
		// next level.
		Assert.Null(cfg.GetVip(599));
		Assert.Equal(1, cfg.GetVip(600).VipLevel);
		Assert.Equal(4, cfg.GetVip(99999).VipLevel);
		Assert.Equal(6, cfg.GetVip(long.MaxValue).VipLevel);
		Assert.Null(cfg.VipGetNextVip(cfg.GetVip(500000)));
	}
}
