/*
 * Shows a description page for one game actor: a title texture, a block of text picked by the
 * actor currently recorded in CampManager, and one button that closes the page. Start fills m_desc
 * once with Chinese or English text, depending on GameData.Language. Each text is stored at the
 * integer value of its ActorID member. Each frame Update forwards to OnUpdate, and OnGUI applies
 * m_Skin before calling OnMyGUI. The window callback OnMyWindow draws the content and recomputes
 * button sizes through SetupGUI, and its button destroys this object and returns the camp state
 * machine to MAIN.
 */
using UnityEngine;

public class ActorInfoWindow : SimpleWindow
{
	/// <summary>
	/// Members are used only through their integer values, as indices into m_desc, so the
	/// declaration order decides which slot each text lands in. The 36 members give indices 0 to
	/// 35, inside the 50 slots allocated by the constructor. Start also indexes by member, so
	/// inserting a member keeps these texts matched, but every later member's integer value shifts
	/// by one.
	/// </summary>
	public enum ActorID
	{
		/// <summary>
		/// 战士(肉搏)
		/// </summary>
		Melee,
		/// <summary>
		/// 弓箭手(远程)
		/// </summary>
		LongRange,
		/// <summary>
		/// 驯兽师
		/// </summary>
		BeastMaster,
		/// <summary>
		/// 大力士
		/// </summary>
		Giant,
		/// <summary>
		/// 鱼叉手
		/// </summary>
		Spear,
		/// <summary>
		/// 巫师
		/// </summary>
		Wizard,
		/// <summary>
		/// 狼
		/// </summary>
		Wolf,
		/// <summary>
		/// 蝙蝠
		/// </summary>
		Fly,
		/// <summary>
		/// 青蛙
		/// </summary>
		Frog,
		/// <summary>
		///箱子
		/// </summary>
		Box,
		/// <summary>
		/// 冰块
		/// </summary>
		TimeStop,
		/// <summary>
		/// 陷阱
		/// </summary>
		Trap_Land,
		/// <summary>
		/// 毒药
		/// </summary>
		Poision,
		/// <summary>
		/// 炸弹
		/// </summary>
		Bomb,
		/// <summary>
		/// 石头
		/// </summary>
		Stone,
		/// <summary>
		/// 奖杯
		/// </summary>
		CUP,
		/// <summary>
		/// 怪兽1-1
		/// </summary>
		Monster1_1,
		/// <summary>
		/// 怪兽1-2
		/// </summary>
		Monster1_2,
		/// <summary>
		/// 怪兽1-3
		/// </summary>
		Monster1_3,
		/// <summary>
		/// 怪兽1-4
		/// </summary>
		Monster1_4,
		/// <summary>
		/// 怪兽1-5
		/// </summary>
		Monster1_5,
		/// <summary>
		/// 怪兽2-1
		/// </summary>
		Monster2_1,
		/// <summary>
		/// 怪兽2-2
		/// </summary>
		Monster2_2,
		/// <summary>
		/// 怪兽2-3
		/// </summary>
		Monster2_3,
		/// <summary>
		/// 怪兽2-4
		/// </summary>
		Monster2_4,
		/// <summary>
		/// 怪兽2-5
		/// </summary>
		Monster2_5,
		/// <summary>
		/// 怪兽3-1
		/// </summary>
		Monster3_1,
		/// <summary>
		/// 怪兽3-2
		/// </summary>
		Monster3_2,
		/// <summary>
		/// 怪兽3-3
		/// </summary>
		Monster3_3,
		/// <summary>
		/// 怪兽4-1
		/// </summary>
		Fly1,
		/// <summary>
		/// 怪兽4-2
		/// </summary>
		Fly2,
		/// <summary>
		/// 怪兽4-3
		/// </summary>
		Fly3,
		/// <summary>
		/// 怪兽4-4
		/// </summary>
		Fly4,
		/// <summary>
		/// 怪兽4-5
		/// </summary>
		Fly5,
		/// <summary>
		/// 怪兽4-龙王
		/// </summary>
		FlyDrgonKing,
		/// <summary>
		/// 怪兽2-4-青蛙王
		/// </summary>
		FrogKing
	}

	/// <summary>
	/// Title image drawn centred at the top of the window; its pixel size multiplied by m_UIScale
	/// sets the drawn size.
	/// </summary>
	public Texture m_Title;
	/// <summary>
	/// Close-button size. SetupGUI derives it from the CloseBut style's background texture and
	/// recomputes it on every call.
	/// </summary>
	float m_butWidth;
	float m_butHeight;
	
	/// <summary>
	/// Description text per actor, indexed by (int)ActorID. Every slot stays null when
	/// GameData.Language is neither 0 nor 1, and slots 36 to 49 are never filled.
	/// </summary>
	protected string[] m_desc;
	
	/// <summary>
	/// Allocates 50 slots, more than the 36 ActorID members, so every enum index is in range. An
	/// actor index of 50 or more would throw IndexOutOfRangeException when OnMyWindow reads the
	/// array.
	/// </summary>
	public ActorInfoWindow()
	{
		m_desc = new string[50];
	}

	/// <summary>
	/// Runs once before this component's first Update, so the language is read a single time.
	/// Changing GameData.Language later does not rewrite the texts of an existing window.
	/// </summary>
	void Start()
	{
		// Language 0 fills the Chinese texts. The playable units get a multi-line block: class,
		// attack power, range, speed, weakness, specialty and background, separated by \n. Items
		// and monsters get a single paragraph.
		if (GameData.Language == 0) {
			// The last two string pieces have no \n between them, so the introduction stays one
			// paragraph on the final line.
			m_desc [(int)ActorID.Melee] =
				"职业:战士\n" +
				"攻击力:高\n" +
				"攻击范围:小\n" +
				"攻击速度:中等\n" +
				"弱点:不能对空、对水作战\n" +
				"特长:无\n" +
				"介绍:野人部落最勇猛的勇士,有惊人的战斗力,冲锋陷阵,无所畏惧!" +
				"喜欢挑战困难,用击败最强大的敌人来证明自己的能力!";
			m_desc [(int)ActorID.LongRange] =
				"职业:弓箭手\n" +
				"攻击力:低\n" +
				"攻击范围:大\n" +
				"攻击速度:快\n" +
				"弱点:对陆、对水较弱\n" +
				"特长:对空攻击力加倍\n" +
					"介绍:野人部落最优秀的猎手，身体敏捷,反应迅速。喜欢使用弓箭作为武器，对陆地单位攻击力较弱，但对飞行单位具有可怕的杀伤力。";
			m_desc[(int)ActorID.BeastMaster] = "职业:驯兽师\n" +
				"攻击力:低\n" +
				"攻击范围:中等\n" +
				"攻击速度:慢\n" +
				"弱点:不能对水作战，攻击力较低\n" +
				"特长:攻击附加虚弱效果,可以带宠物作战\n" +
				"介绍:集美貌与野性于一体，善于驯服野兽。使用鞭子作为武器，可以让敌人进入虚弱状态，防御力大幅度下降。";
			m_desc[(int)ActorID.Giant] = "职业:大力士\n" +
				"攻击力:极高\n" +
				"攻击范围:极大\n" +
				"攻击速度:极慢\n" +
				"弱点:攻击速度慢\n" +
				"特长:无\n" +
				"介绍:吼！！！我是大力士，别看我笨重，要数力量我最大！部落里的体力活基本都由大力士承担。拥有最强的攻击力和最慢的攻击速度,善于投掷巨型石头攻击敌人。";
			m_desc[(int)ActorID.Spear] = "职业:渔夫\n" +
				"攻击力:中等\n" +
				"攻击范围:大\n" +
				"攻击速度:快\n" +
				"弱点:对陆、对空较弱\n" +
				"特长:对水作战攻击力增加\n" +
				"介绍:只要是河里面的猎物，就绝对逃脱不了渔夫的眼睛！喜欢使用矛或鱼叉作为武器，进攻快速、准确！对水中的敌人有特效。还能对付天上的敌人。";
			m_desc[(int)ActorID.Wizard] = "职业:舞娘\n" +
				"攻击力:无\n" +
				"攻击范围:无\n" +
				"攻击速度:无\n" +
				"弱点:无法进攻\n" +
				"特长:使周围的伙伴能力增强且不会在夜晚入睡\n" +
				"介绍:啦啦啦！我是快乐的小舞娘！使用手鼓激励周围伙伴，提高攻击力和攻击速度。在夜晚通过吵闹的声音更能防止伙伴们进入睡眠状态。";
			m_desc[(int)ActorID.Wolf] = "职业:宠物狼\n" +
				"攻击力:低\n" +
				"攻击范围:小\n" +
				"攻击速度:中等\n" +
				"弱点:成长性差\n" +
				"特长:学习技能后可以一定概率攻击力加倍,夜间不睡觉\n" +
				"介绍:被驯化的饿狼，据说是它们就是现代狗类的祖先，喜欢使用锋利的爪子进行攻击。只能建造在驯兽师周围！";
			// Frog is assigned after Wolf even though Fly comes before Frog in the enum; only the
			// index matters, so the order of these assignments has no effect.
			m_desc[(int)ActorID.Frog] = "职业:宠物蛙\n" +
				"攻击力:低\n" +
				"攻击范围:中等\n" +
				"攻击速度:中等\n" +
				"弱点:成长性差\n" +
				"特长:学习技能后一定概率攻击带毒，夜间不睡觉\n" +
				"介绍:由红皮蛙驯化而得。由于脾气变得温顺，连皮肤也变成了温和的绿色。它们喜欢用唾液进行远距离攻击。只能建造在驯兽师周围！";
			m_desc[(int)ActorID.Fly] = "职业:宠物蝙蝠\n" +
				"攻击力:低\n" +
				"攻击范围:大\n" +
				"攻击速度:快\n" +
				"弱点:成长性差\n" +
				"特长:无\n" +
				"介绍:由猪鼻蝙蝠驯化而得，是驯兽师最喜欢的宠物！它使用超音波作为攻击手段，对天空单位有特效！只能建造在驯兽师周围！";
			// Item entries carry only an introduction line, with none of the attribute lines the
			// units have.
			m_desc[(int)ActorID.CUP] = "介绍:奖杯!游戏通关的证明。";
			m_desc[(int)ActorID.Stone] = "介绍:原始的大石头，被砸到很危险。";
			m_desc[(int)ActorID.Bomb] = "介绍:图腾炸弹，野人部落科技含量最高的武器，要隔几秒才爆炸，威力巨大，但不能炸到空中单位。";
			m_desc[(int)ActorID.Box] = "介绍:箱子，把它们扔到水里后，可以将藏在水中的敌人逼出来。";
			m_desc[(int)ActorID.TimeStop] = "介绍:寒冷的冰块，会产生巨大的能量，将时间凝固。";
			m_desc[(int)ActorID.Trap_Land] = "介绍:笼子，捕猎道具，使它用捕杀怪物，可以获取更多的肉，它的威力不是很大，适合放在战场后方埋伏好。";
			m_desc[(int)ActorID.Poision] = "介绍:秘制的毒药，价格昂贵，可以使怪物中毒，不停的减少体力，对付强大的敌人有特效。";
			// Monster entries start with the creature's name and a colon, followed by its
			// description, with no line breaks.
			m_desc[(int)ActorID.Monster1_1] = "草帽菇:因为有像草帽一样的大头而得名。肉质爽滑，味道鲜美，是野人们最喜欢的食物之一。";
			m_desc[(int)ActorID.Monster1_2] = "犄角蝌蚪:顾名思义，是浑身布满犄角的蝌蚪。由于含有大量蛋白质的缘故，经常被野人们猎杀。";
			m_desc[(int)ActorID.Monster1_3] = "红皮蛙:因为通红的身体而得名。味道鲜美，体内却含有剧毒，因此野人中流传着“拼死吃红蛙”的谚语。";
			m_desc[(int)ActorID.Monster1_4] = "夜草帽:草帽菇的亚种，经常在夜晚出没，含有剧毒，千万不能吃啊！";
			m_desc[(int)ActorID.Monster1_5] = "夜犄角:犄角蝌蚪的亚种，经常在夜晚出没，体内流淌的毒素不断从皮肤渗出，是相当危险的怪物！";
			m_desc[(int)ActorID.Monster2_1] = "饥饿狼:由于饥饿过渡，眼神中充满着对食物的渴望。不过，实在是跑不动啊！";
			m_desc[(int)ActorID.Monster2_2] = "树精:游走在黑森林中的树精，吃苦耐劳是他们的优点。对于野人们而言，却是上好的干柴。";
			m_desc[(int)ActorID.Monster2_3] = "恶魔监军:怪兽军团的绝对主力！冷酷、无情、凶悍，是非常棘手的敌人！";
			m_desc[(int)ActorID.Monster2_4] = "铁甲鳄鱼:坚硬的皮肤上覆盖着更为坚硬的铠甲，手持流星锤，是攻守兼备的可怕敌人！";
			m_desc[(int)ActorID.Monster2_5] = "夜树精:黑森林树精的亚种，喜欢在夜晚出没。比树精更耐打，威力更强！";
			
			// Fly1 to Fly5 fill indices 29 to 33. In the enum they come after the Monster3 group,
			// even though they are assigned before it here.
			m_desc[(int)ActorID.Fly1] = "猪鼻蝙蝠:拥有猪鼻子的小蝙蝠，不仅能用超声波定位，还有猪一样的嗅觉。";
			m_desc[(int)ActorID.Fly2] = "钢嘴秃鹫:带着一副铁齿铜牙的秃鹫。从高空锁定目标后，一个俯冲便能抓获猎物的狠角色！";
			m_desc[(int)ActorID.Fly3] = "蓝龙:天空之王的喽啰，飞行速度较慢，但拥有强壮的体格，攻击力也颇为可观！";
			m_desc[(int)ActorID.Fly4] = "红鼻蝙蝠:猪鼻蝠的亚种，因为经常处于愤怒状态，身体总是散发出红色光芒。";
			m_desc[(int)ActorID.Fly5] = "冰雪秃鹫:钢嘴鹫的亚种，喜欢在冬天出没，非常耐寒！它的羽毛是野人们过冬的必备品。";
			
			m_desc[(int)ActorID.Monster3_1] = "破坏之王:手持双刀的异形将军，由于喜欢破坏一切事物，被冠以“破坏之王”的名号。";
			m_desc[(int)ActorID.Monster3_2] = "鹿大师:隐居在黑森林深处一心修炼武艺的鹿大师，现在被冰雪女王控制住了灵魂，成为了地面部队的一名将军。";
			m_desc[(int)ActorID.Monster3_3] = "冰雪女王:这次事件的肇事者，不仅能力出众，还拥有控制所有动物的能力，必须被消灭！";
			// FlyDrgonKing and FrogKing are the last two enum members, indices 34 and 35.
			m_desc[(int)ActorID.FlyDrgonKing] = "天空之王:曾经是统帅天空中所有动物的龙王！现在被冰雪女王所控制，成为了天空部队的指挥官。";
			m_desc[(int)ActorID.FrogKing] = "巨蛙王:青蛙中的青蛙!凭借巨大的体型压倒各路青蛙坐上王位的大块头!实力不容小觑！";
		} else if (GameData.Language == 1) {
			// English unit entries keep the Chinese layout: a \n after each attribute, with the
			// background as the final line.
			m_desc [(int)ActorID.Melee] = "Swordsman\n" +
				"Attack power: strong\n" +
					"Defense area: small\n" +
					"Attack speed: medium\n" +
					"Weakness: can not defend against aerial attack\n" +
					"Strength: most effective for close combat\n" +
					"Background: The braviest among the wild tribes. He has great attack power,enjoys challenges and tries to attack the strongest enemy to prove his ability.";
			m_desc [(int)ActorID.LongRange] = "Archer\n" +
				"Attack power: weak\n" +
					"Defense area: wide\n" +
					"Attack speed: fast\n" +
					"Weakness: power is weak against ground enemy\n" +
					"Strength: deadly against flying enemy\n" +
					"Background: Bow and arrow is his weapon of choice. Has quick reflex and is deadly against anything that flies.";
			m_desc[(int)ActorID.BeastMaster] = "Tamer\n" +
				"Attack power: weak\n" +
					"Defense area: medium\n" +
					"Attack speed: slow\n" +
					"Weakness: damage to enemy is low\n" +
					"Strength: can tame animals and organize them around her to help fight enemy\n" +
					"Background: She is wild and beautiful. The whip is her weapon and she can weaken the enemy's strength to make them more vulnerable to soldiers' attack.";
			m_desc[(int)ActorID.Giant] = "Giant\n" +
				"Attack power: extremely high\n" +
					"Defense area: extremely wide\n" +
					"Attack speed: very slow\n" +
					"Weakness: very slow\n" +
					"Strength: ultra strong\n" +
					"Background: Although slow but he is the strongest in the tribe (can pick up anything). Throwing heavy objects is his hobby and these flying objects can be deadly.";
			m_desc[(int)ActorID.Spear] = "Fisherman\n" +
				"Attack power: medium\n" +
					"Defense area: wide\n" +
					"Attack speed: fast\n" +
					"Weakness: weak agaist ground and sky enemy.\n" +
					"Strength: strong against enemy in water.\n" +
					"Background: Spear is his weapon of choice and nothing in the water can escape his eyes. He can also shot at the sky.";
			m_desc[(int)ActorID.Wizard] = "Dancer\n" +
				"Attack power: N/A\n" +
					"Influence area: small\n" +
					"Attack speed: N/A\n" +
					"Weakness: can not attack\n" +
					"Specialty: keeps soldiers around her awake at night and increase their speed and power.\n" +
					"Background: She is the cheerleader of the tribe. She provides the music and the excitement to keep soldiers awake at night.";
			m_desc[(int)ActorID.Wolf] = "Pet Wolfdog\n" +
				"Attack power: weak\n" +
					"Defense area: small\n" +
					"Attack speed: medium\n" +
					"Weakness: slow growth\n" +
					"Strength: Does not sleep at night and can be trained to double its attack power with certain probability\n" +
					"Background: She is the tamed Wolfdog and is the ancestor of the common dog according to wild legend. She attacks with her sharp paw.";
			m_desc[(int)ActorID.Frog] = "Pet Frog\n" +
				"Attack power: weak\n" +
					"Defense area: medium\n" +
					"Attack speed: medium\n" +
					"Weakness: slow growth\n" +
					"Strength: Do not sleep at night and can be trained to attack with poisonous saliva\n" +
					"Background: She is tamed from the Red Skin Frog. Because of the much Tamer nature, her skin also changed to a cooler green color. Pet Frog attack with her saliva.";
			// Inner quotes are escaped as \" so they appear literally in the label.
			m_desc[(int)ActorID.Fly] = "Pet Bat\n" +
				"Attack power: weak\n" +
					"Defense area: wide\n" +
					"Attack speed: fast\n" +
					"Weakness: slow growth\n" +
					"Strength: Do not sleep at night\n" +
					"Background: Tamed from the \"Snout Bat\". He is Tamer's favorite pet. He attacks with ultrasound and is the most effective against aerial attack.";
			m_desc[(int)ActorID.CUP] = "Trophy: Official proof of completion!";
			m_desc[(int)ActorID.Stone] = "Giant stone from the black forest, Can be deadly when hit.";
			m_desc[(int)ActorID.Bomb] = "The Red Bomb: Most advanced weaponry. It is a time bomb – that will explode in a few seconds after it is placed. It is very powerful but can not affect enemy in the sky.";
			m_desc[(int)ActorID.Box] = "Wooden Crate: It floats on water. It can block waterway and forces enemy to come out of the water.";
			m_desc[(int)ActorID.TimeStop] = "Freezing Ice: It can \"freeze\" time and makes everything stop with its enormous release of energy.";
			m_desc[(int)ActorID.Trap_Land] = "Cage: It is used to capture animals. If an animal is captured with this cage, you can collect more meat from it. It is not very strong and should be placed at the end of the battlefield.";
			m_desc[(int)ActorID.Poision] = "Mysterious Poison: A very precious potion. It can poison the strongest animals and can reduce their strength. It can affect animals for extended period of time.";
			m_desc[(int)ActorID.Monster1_1] = "Straw Hat Mushroom: Its name comes from its look. It is very \"delicious\" and is the favorite food for the wildmen.";
			m_desc[(int)ActorID.Monster1_2] = "Horn Tadpole: A giant tadpole that is covered with spiky horns. It is rich with protein and is the most hunted animal by the wildmen.";
			m_desc[(int)ActorID.Monster1_3] = "Red Skin Frog: Known for its bright red color. Its meat is most delicious but its body contains poison. If you don't prepare it properly, you may die from eating its meat.";
			m_desc[(int)ActorID.Monster1_4] = "Dark Straw Hat Mushroom: It's a mutation from the Straw Hat Mushroom. It comes out mostly at night. Since it is highly poisonous, don't even think about eating it.";
			m_desc[(int)ActorID.Monster1_5] = "Dark Horn Tadpole: It's a mutation from the Horn Tadpole. It appears mostly at night. The poison from his body leaks out from his skin and can be very dangerous.";
			m_desc[(int)ActorID.Monster2_1] = "Hungry Wolfdog: They are the most hungry bunch. But since they are too hungry, they are too weak to run fast.";
			m_desc[(int)ActorID.Monster2_2] = "Tree Spirit: Wanderers of the black forest. They are the most hard working group. For wildmen, they are just good burning firewood.";
			m_desc[(int)ActorID.Monster2_3] = "Devil General: A major force behind the animal army. Fearless, he is one of the most powerful enemy.";
			m_desc[(int)ActorID.Monster2_4] = "Armored Alligator: The toughest animal of all with its tough skin and tougher armor covering its body.";
			m_desc[(int)ActorID.Monster2_5] = "Dark Tree Spirit: It's a mutated version of the Tree Spirit. Likes to appear at night. It’s much tougher than the Tree Spirit.";
			
			m_desc[(int)ActorID.Fly1] = "Snout Bat: A bat with a pig snout. It not only can use ultrasound to detect object's position, but also has a good sense of smell from its pig snout.";
			m_desc[(int)ActorID.Fly2] = "Steel Beak Eagle: With its steel beak and fast speed, it's the most feared animal in the wild.";
			m_desc[(int)ActorID.Fly3] = "Blue Dragon: He is the helper to the Giant flying dragon. Although slow, he has a powerful body and attack.";
			m_desc[(int)ActorID.Fly4] = "Red Snout Bat: It's a mutated version of the Snout Bat. It's always angry so its skin is always red.";
			m_desc[(int)ActorID.Fly5] = "Ice Bald Eagle: A mutated version of the Steel Beak Eagle. It likes to appear in winter. Its thick feather keeps it warm in the cold weather. Its feather is also needed by the wildmen, particularly for the winter months.";
			
			m_desc[(int)ActorID.Monster3_1] = "Armadillo Devil: With his huge double swords, he is the king of destruction.";
			m_desc[(int)ActorID.Monster3_2] = "Deer Devil: He is the master of Kongfu living deep in the Black forest. He is now possessed by the Ice Devil and become a general in her army.";
			m_desc[(int)ActorID.Monster3_3] = "Ice Devil: She is the evil instigator and organizer behind this war. She has unusual ability and can control the mind and body of all animals in the wild. She must be detroyed!";
			m_desc[(int)ActorID.FlyDrgonKing] = "Ruler of the sky: This giant flying dragon was the ruler of the sky. Now he is possessed by the Ice Devil and has become the master general of her army.";
			m_desc[(int)ActorID.FrogKing] = "Giant Frog: Ruler of the waterway.With his giant body, he is the king of all frogs. Don't be fooled by his look, he is deadly.";
		}
	}

	/// <summary>
	/// Sizes the close button from the CloseBut style's background texture. Scales below 0.8 are
	/// raised to 0.8, so the button never drops below 80% of the texture size. For example, a
	/// 100×50 texture gives 80×40 at m_UIScale 0.6 and 120×60 at 1.2.
	/// </summary>
	protected override void SetupGUI()
	{
		// Base setup runs first, so the full-screen size assigned below replaces whatever window
		// size it chose.
		base.SetupGUI();
		// Reads the active GUI.skin, which OnGUI sets to m_Skin before drawing.
		m_butWidth = (float)GUI.skin.GetStyle("CloseBut").normal.background.width;
		m_butHeight = (float)GUI.skin.GetStyle("CloseBut").normal.background.height;
		if (m_UIScale < 0.8f) {
			m_butWidth *= 0.8f;
			m_butHeight *= 0.8f;
		} else {
			m_butWidth *= m_UIScale;
			m_butHeight *= m_UIScale;
		}
		// Below half scale the window takes the whole screen.
		if (m_UIScale < 0.5f) {
			m_wndWidth = Screen.width;
			m_wndHeight = Screen.height;
		}
	}
	
	void Update()
	{
		OnUpdate();
	}

	/// <summary>
	/// GUI.skin is assigned before OnMyGUI, so every style lookup in this pass resolves against
	/// m_Skin. That includes CloseBut and butbonus.
	/// </summary>
	void OnGUI()
	{
		GUI.skin = m_Skin;
		OnMyGUI();
	}

	/// <summary>
	/// Draws the base window content first, then the title, the description and the close button.
	/// SetupGUI is called partway through, so the button size is recomputed on every GUI pass.
	/// Below half scale the window size is recomputed too.
	/// </summary>
	protected override void OnMyWindow(int id)
	{
		base.OnMyWindow(id);
		// Centres the title horizontally. For example, with m_wndWidth 800, a 400-pixel-wide title
		// and m_UIScale 1, x = 400 − 200 = 200. Its top sits at 3% of the window height, and
		// ScaleToFit keeps the texture's aspect ratio inside the rectangle.
		GUI.DrawTexture(new Rect(m_wndWidth * 0.5f - m_Title.width * m_UIScale * 0.5f, m_wndHeight * 0.03f, m_Title.width * m_UIScale, m_Title.height * m_UIScale), m_Title, ScaleMode.ScaleToFit);
		// The text fills the middle 70% of the window, starting 15% from the left and 25% from the
		// top. The index comes from CampManager's current actor ID, which must already be set and
		// must fall within 0 to 49.
		GUI.Label(new Rect(m_wndWidth * 0.15f, m_wndHeight * 0.25f, m_wndWidth * 0.7f, m_wndHeight * 0.7f), m_desc [(int)CampManager.Inst.m_actorID]);

		float buttonScale = m_UIScale;
		if (buttonScale < 0.5f) {
			buttonScale = 0.5f;
		}
		float butWidth = m_butWidth;
		float butHeight = m_butHeight;
		float buttonNextPosY = m_wndHeight - (float)m_wndHeight * 0.1f - butHeight * 1.2f;
		
		// Recomputes m_butWidth and m_butHeight before the close button below uses them.
		SetupGUI();
		// Below 0.5 the window covers the screen, so the button margin is scaled by the window
		// image's width divided by the screen width instead of by m_UIScale.
		float scale = m_UIScale;
		if (scale < 0.5f) {
			scale = (float)m_WindowPic.width / (float)Screen.width;
		}
		// The button's left edge sits 25 × scale plus 1.2 button widths in from the window's right
		// edge. Its top is 1.1 button heights above the line at 90% of the window height. For
		// example, m_wndHeight 600 and m_butHeight 50 give 540 − 55 = 485. It is drawn with the
		// butbonus style although its size comes from CloseBut.
		if (GUI.Button(new Rect(m_wndWidth - 25.0f * scale - m_butWidth * 1.2f, m_wndHeight - (float)m_wndHeight * 0.1f - m_butHeight * 1.1f, m_butWidth, m_butHeight), string.Empty, "butbonus")) {
			// Unity defers Destroy until the end of the frame, so the state change below still
			// runs in this call.
			GameObject.Destroy(gameObject);
			CampManager.Inst.m_State.SetState(CampManager.MAIN.Instance);
		}
	}
}
