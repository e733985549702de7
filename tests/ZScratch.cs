using System; using System.Linq; using UnityEngine; using Xunit; using Xunit.Abstractions;
public class ZScratch : GameTest {
	readonly ITestOutputHelper o; public ZScratch(ITestOutputHelper o){this.o=o;}
	[Fact] public void Logo() {
		for (int k=0;k<8;k++){
		Host.Reset(); Scenes.RegisterAll();
		var s = new GameServer(0).Start(); var u = new UpdateHost(0, "127.0.0.1:"+s.Port, "1").Start();
		Host.HostMap["updates.example"] = "127.0.0.1:" + u.Port; mt.isSip=false; fox.isLogin=false;
		var sw = System.Diagnostics.Stopwatch.StartNew();
		Host.Load("logo");
		int i=0; for (;i<3000 && !fox.isLogin;i++){ Host.Step(); System.Threading.Thread.Sleep(1);}
		o.WriteLine($"frames {i} ms {sw.ElapsedMilliseconds} isSip {mt.isSip}");
		s.Stop(); u.Stop();
		}
	}
}
