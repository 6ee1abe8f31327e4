using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What the townspeople and the player say. The NPC's lines go into its otherDialog (16 slots,
/// spoken in order, empty slots skipped); the player's lines are returned. Lines are picked by the
/// townsperson's personality, behaviour and mood, by character for the shop and town hall people,
/// by favour type and by child command, with a little random choice among a few lines.
/// </summary>
public class DialogControl : MonoBehaviour {

	public PlayerBehaviourScript pbs;
	public DialogText dt = new DialogText();

	// Ends a player line after which the NPC answers.
	public string SWITCH_DIALOG_TO_THE_NPC = "~";

	// Townspeople whose favour was restored from the save: their favour is asked as saved, not
	// picked anew.
	private List<NPCControl> restoredFavours = new List<NPCControl>();

	// ---- Lines by personality (NPCControl.personalityType: SILLY, CRANKY, BRAGGY, HYPER) ----

	private string[][] greetings = {
		new string[] {"Hee hee! Hello, Mayor!", "Oh! You made me jump!", "Mayor! Guess what? Chicken butt!"},
		new string[] {"What do you want?", "Oh. It's you.", "Make it quick, Mayor."},
		new string[] {"Ah, Mayor! Come to see the best dressed person in town?", "Hello, Mayor. I've been busy being brilliant.", "Mayor! Have I told you about my garden?"},
		new string[] {"Hi hi hi, Mayor!", "Mayor! Mayor! Hello!", "Wow, Mayor, great to see you!"}
	};

	private string[][] friendlyGreetings = {
		new string[] {"My favourite mayor! Want to hear a joke?", "Hello, friend! You look funny today. I like it!"},
		new string[] {"Oh, hello Mayor. I'm glad it's you.", "You're alright, Mayor. Don't tell anyone I said so."},
		new string[] {"Mayor! Almost as wonderful as me!", "My good friend the mayor! Lovely to see you."},
		new string[] {"Mayor! You're the best! The best best best!", "Yay, it's my friend the mayor!"}
	};

	private string[][] smallTalk = {
		new string[] {"I tried to catch a cloud today. It got away.", "Do bugs have birthdays?", "I named a rock Gerald. He's very quiet."},
		new string[] {"Too many weeds in this town.", "The paths need sweeping.", "Nobody ever listens to me."},
		new string[] {"My flowers are the best in town, you know.", "I could run this town with my eyes closed.", "Everyone says I have great taste."},
		new string[] {"I ran around the lake three times today!", "Let's race to the town square!", "I can't sit still! Can you?"}
	};

	private string[][] storyLines = {
		new string[] {"Once I tried to teach a duck to dance.", "It danced better than me!"},
		new string[] {"When I was young this town was spotless.", "Then the weeds came. Hmph."},
		new string[] {"Did I ever tell you I won the flower show three years running?", "They still talk about my roses."},
		new string[] {"Yesterday I ran all the way to the beach and back!", "I saw a crab! It waved at me!"}
	};

	private string[] negativeHelp = {"Sorry, I don't know anything about that.", "No idea, Mayor.", "Hmm, I can't help you there.", "Ask someone else, maybe?"};

	// ---- The player's lines ----

	private string[] salutations = {"Hello!", "Hi there!", "How are you?", "Nice to see you!"};
	private string[] childSalutations = {"Hi sweetie!", "Hey kiddo!", "Hello, little one!"};
	private string[] affirmativeResponses = {"Sure, I'll help!", "Of course!", "No problem!", "Leave it to me!"};
	private string[] negativeResponses = {"Sorry, not today.", "Maybe another time.", "I'm too busy right now."};

	// The player's commands to the adopted child, one per NPCControl.childCommands value from
	// STAY_CLOSE (0).
	private string[] childCommandTexts = {
		"Stay close to me.", "Go and play.", "Go inside.",
		"Help me grow food.", "Help me find bugs.", "Help me look after the town.",
		"Let's learn about farming.", "Let's learn to catch bugs.", "Let's learn to look after the town."
	};

	// The child's answer, one per command.
	private string[] childCommandResponses = {
		"Okay, I'll stay close!", "Yay! Playtime!", "Okay, I'm going in.",
		"I'll help you grow food!", "I'll find lots of bugs!", "I'll help keep the town tidy!",
		"I'll learn all about farming!", "I'll learn to catch bugs!", "I'll learn to look after the town!"
	};

	private string[] skillNames = {"farming", "catching bugs", "looking after the town"};

	// ---- Favours ----

	/// <summary>
	/// The conversation with a townsperson, by what they need from the mayor, their mood and
	/// personality. Lines already waiting for the player (a story, a complaint) are kept.
	/// </summary>
	public void getNPCDialog(NPCControl npc) {
		if (npc.dialogPending && !string.IsNullOrEmpty(npc.otherDialog[0])) {
			return;
		}
		npc.initDialog();
		int p = personalityIndex(npc);
		if (npc.taskObject >= 0) {
			string task = pbs.hudcontrol.getObjectStringID((int)npc.taskType, npc.taskObject);
			if (pbs.hudcontrol.doesPlayerHaveThis((HUDControl.UIObjectID)(int)npc.taskType, npc.taskObject)) {
				npc.otherDialog[0] = "Oh! Is that the " + task + "?";
				npc.otherDialog[1] = "Could you give it to me? Just tap it in your pockets.";
			} else {
				npc.otherDialog[0] = pick(greetings[p]);
				npc.otherDialog[1] = "Have you found the " + task + " yet?";
			}
			return;
		}
		if (npc.isBestie || npc.heartScale >= 60) {
			npc.otherDialog[0] = pick(friendlyGreetings[p]);
		} else {
			npc.otherDialog[0] = pick(greetings[p]);
		}
		npc.otherDialog[1] = getMoodRemark(npc, p);
	}

	// What is on their mind: hunger, the weather, the time of day, or what they were doing.
	private string getMoodRemark(NPCControl npc, int p) {
		if (npc.hitPoints <= 3) {
			return pick(new string[] {"I'm so hungry. Is there any food in town?", "My tummy is rumbling."});
		}
		switch (npc.currentBehaviour) {
		case NPCControl.behaviours.DEPRESSED:
		case NPCControl.behaviours.MOURNING:
			return pick(dt.sadText) + ".";
		case NPCControl.behaviours.FEELINGLONELY:
			return "I was feeling lonely. Thanks for stopping by.";
		case NPCControl.behaviours.HAPPY:
		case NPCControl.behaviours.CELEBRATE1:
		case NPCControl.behaviours.CELEBRATE2:
		case NPCControl.behaviours.CELEBRATE3:
		case NPCControl.behaviours.CELEBRATE4:
		case NPCControl.behaviours.CELEBRATE5:
		case NPCControl.behaviours.BIG_CELEBRATION:
			return "I'm in such a good mood today!";
		case NPCControl.behaviours.RUNTOSHELTER:
			return "I need to get out of this rain!";
		case NPCControl.behaviours.STARINGATTHECLOUDS:
			return "I was just watching the clouds go by.";
		case NPCControl.behaviours.EXAMINEFLOWER:
			return "Aren't the flowers lovely?";
		case NPCControl.behaviours.EXAMINEWEED:
		case NPCControl.behaviours.PICKWEEDS:
			return "These weeds are everywhere!";
		case NPCControl.behaviours.JOG:
		case NPCControl.behaviours.RUNONSPOT:
			return "Phew! I'm out of breath.";
		case NPCControl.behaviours.GOTOSTORE:
			return "I'm off to the store.";
		case NPCControl.behaviours.GOTOBANK:
			return "I'm off to the bank.";
		}
		if (pbs.weather == PlayerBehaviourScript.weatherType.RAINING) {
			return p == 1 ? "Rain, rain and more rain." : "What a wet day!";
		}
		if (pbs.weather == PlayerBehaviourScript.weatherType.SNOWING) {
			return "Look at the snow! Isn't it pretty?";
		}
		if (pbs.isNight()) {
			return p == 3 ? "I can't sleep! Too much energy!" : "It's getting late, Mayor.";
		}
		return pick(smallTalk[p]);
	}

	/// <summary>
	/// The townsperson asks the day's favour. A new favour is picked unless one was restored from
	/// the save: now and then a delivery to another townsperson (favourIsFedEx), otherwise a bug,
	/// mineral, seed or flower to find. Minerals and seeds the player lacks are put in the town on
	/// a yes (favourObjectRequiresSpawn).
	/// </summary>
	public void getNPCFavourDialog(NPCControl npc) {
		if (restoredFavours.Contains(npc)) {
			restoredFavours.Remove(npc);
		} else if (!npc.favourAskedToday) {
			pickFavour(npc);
		}
		buildFavourLines(npc);
	}

	private void pickFavour(NPCControl npc) {
		npc.favourIsFedEx = false;
		npc.taskNPC = null;
		npc.taskNPCNo = -1;
		if (Random.value < 0.2f) {
			int other = findDeliveryNPC(npc);
			if (other >= 0) {
				NPCControl to = pbs.otherCharacters[other].GetComponent<NPCControl>();
				randomFavourObject(out to.taskType, out to.taskObject);
				npc.favourType = to.taskType;
				npc.favourObject = to.taskObject;
				npc.favourIsFedEx = true;
				npc.taskNPCNo = other;
				npc.taskNPC = to;
				pbs.favourObjectRequiresSpawn = false;
				return;
			}
		}
		randomFavourObject(out npc.favourType, out npc.favourObject);
		pbs.favourObjectRequiresSpawn = (npc.favourType == NPCControl.favourTypes.MINERAL || npc.favourType == NPCControl.favourTypes.SEED)
			&& !pbs.hudcontrol.doesPlayerHaveThis((HUDControl.UIObjectID)(int)npc.favourType, npc.favourObject);
	}

	// A bug from the butterflies and bees, a mineral, or a flower (as a plant or a seed).
	private void randomFavourObject(out NPCControl.favourTypes type, out int obj) {
		int r = Random.Range(0, 4);
		if (r == 0) {
			type = NPCControl.favourTypes.BUG;
			obj = Random.Range(0, 12);
		} else if (r == 1) {
			type = NPCControl.favourTypes.MINERAL;
			obj = Random.Range(0, dt.mineralNames.Length);
		} else if (r == 2) {
			type = NPCControl.favourTypes.SEED;
			obj = Random.Range(0, (int)PlantControl.plantType.RIPECARROT);
		} else {
			type = NPCControl.favourTypes.PLANT;
			obj = Random.Range(0, (int)PlantControl.plantType.RIPECARROT);
		}
	}

	// Another wandering townsperson with no task of their own, or -1.
	private int findDeliveryNPC(NPCControl npc) {
		int start = Random.Range(0, Mathf.Max(pbs.totalNPCs, 1));
		for (int i = 0; i < pbs.totalNPCs; i++) {
			int n = (start + i) % pbs.totalNPCs;
			if (pbs.otherCharacters[n] == null || !pbs.otherCharacters[n].activeSelf) {
				continue;
			}
			NPCControl other = pbs.otherCharacters[n].GetComponent<NPCControl>();
			if (other == null || other == npc || other.isAdopted || other.taskObject >= 0) {
				continue;
			}
			return n;
		}
		return -1;
	}

	private void buildFavourLines(NPCControl npc) {
		npc.initDialog();
		string name = npc.favourObjectName;
		int p = personalityIndex(npc);
		npc.otherDialog[0] = p == 1 ? "You there. I need something." : "Mayor, could you do me a favour?";
		if (npc.favourIsFedEx && npc.taskNPC != null) {
			npc.otherDialog[1] = "Could you take this " + name + " to " + npc.taskNPC.characterName + " for me?";
			return;
		}
		switch (npc.favourType) {
		case NPCControl.favourTypes.BUG:
			npc.otherDialog[1] = "I'd love to see " + withArticle(name) + ". Could you catch one for me?";
			break;
		case NPCControl.favourTypes.MINERAL:
			npc.otherDialog[1] = "I'm looking for some " + name + ". Could you find me a piece?";
			break;
		case NPCControl.favourTypes.SEED:
			npc.otherDialog[1] = "I want to grow " + withArticle(dt.plantNames[Mathf.Clamp(npc.favourObject, 0, dt.plantNames.Length - 1)]) + ". Could you find me a seed?";
			break;
		case NPCControl.favourTypes.PLANT:
			npc.otherDialog[1] = "Could you bring me " + withArticle(name) + "? It's my favourite flower.";
			break;
		default:
			npc.otherDialog[1] = "Could you bring me " + withArticle(name) + "?";
			break;
		}
	}

	/// <summary>
	/// A favour restored from the save: its lines as they were asked.
	/// </summary>
	public void restoreNPCFavourDialog(NPCControl npc, int favourObject) {
		npc.favourObject = favourObject;
		if (!restoredFavours.Contains(npc)) {
			restoredFavours.Add(npc);
		}
		buildFavourLines(npc);
	}

	/// <summary>
	/// The player had the favour object: the townsperson's thanks, said while it is handed over.
	/// </summary>
	public void setNPCFavourGiftResponse(NPCControl npc) {
		string name = npc.favourObjectName;
		npc.otherDialog[0] = "You have " + withArticle(name) + " already? Wonderful!";
		npc.otherDialog[1] = pick(new string[] {"Thank you so much, Mayor!", "You're the best mayor ever!", "I'll treasure it."});
	}

	/// <summary>
	/// Yes to a favour: the townsperson now waits for the object (their task), unless it is a
	/// delivery, which is the other townsperson's task.
	/// </summary>
	public void addPartingFavourAffirmative(NPCControl npc, int slot) {
		if (!npc.favourIsFedEx) {
			npc.taskObject = npc.favourObject;
			npc.taskType = npc.favourType;
		}
		setLine(npc, slot, npc.favourIsFedEx ? "Thank you! They'll be so happy." : "Thank you! Bring it to me when you find one.");
		setLine(npc, slot + 1, pick(new string[] {"See you soon!", "Good luck!", "I knew I could count on you."}));
	}

	public void addPartingFavourNegative(NPCControl npc, int slot) {
		int p = personalityIndex(npc);
		if (p == 1) {
			setLine(npc, slot, "Hmph. Fine.");
		} else if (p == 2) {
			setLine(npc, slot, "Oh well. I'm sure I can manage on my own.");
		} else {
			setLine(npc, slot, pick(new string[] {"Oh well, never mind.", "That's okay. Maybe next time!"}));
		}
	}

	public void addPartingBestie(NPCControl npc, int slot) {
		setLine(npc, slot, "Yay! We're besties now!");
		setLine(npc, slot + 1, "I'll bring you a present every day!");
	}

	/// <summary>
	/// A bestie or a townsperson on the way to the mayor with a present. The gift is picked here
	/// and handed over when they finish talking (tutorialHandOverItem is the object group,
	/// tutorialHandOverType the object).
	/// </summary>
	public void getNPCGiftDialog(NPCControl npc) {
		npc.initDialog();
		int r = Random.Range(0, 3);
		if (r == 0) {
			pbs.tutorialHandOverItem = (int)HUDControl.UIObjectID.SEED;
			pbs.tutorialHandOverType = Random.Range(0, (int)PlantControl.plantType.RIPECARROT);
		} else if (r == 1) {
			pbs.tutorialHandOverItem = (int)HUDControl.UIObjectID.MINERAL;
			pbs.tutorialHandOverType = Random.Range(0, dt.mineralNames.Length);
		} else {
			pbs.tutorialHandOverItem = (int)HUDControl.UIObjectID.PLANT;
			pbs.tutorialHandOverType = Random.Range(0, (int)PlantControl.plantType.RIPECARROT);
		}
		string gift = pbs.hudcontrol.getObjectStringID(pbs.tutorialHandOverItem, pbs.tutorialHandOverType);
		npc.otherDialog[0] = npc.isBestie ? "Hi bestie! I have a present for you!" : "Mayor! I brought you something!";
		npc.otherDialog[1] = "It's " + withArticle(gift) + ". I hope you like it!";
	}

	// ---- Feature requests ----

	public void getNPCRequestDialog(NPCControl npc) {
		npc.initDialog();
		npc.otherDialog[0] = "Mayor, I have an idea for the town.";
		npc.otherDialog[1] = "Could we have " + withArticle(featureName(npc.featureRequest)) + "? You can buy one at the Town Hall.";
	}

	public void getNPCRequestCompleteDialog(NPCControl npc) {
		npc.initDialog();
		npc.otherDialog[0] = "You built the " + featureName(npc.featureRequest) + "! Thank you!";
		npc.otherDialog[1] = "This town gets better every day.";
	}

	private string featureName(int i) {
		if (i < 0 || i >= dt.featureName2.Length) {
			return "town feature";
		}
		return dt.featureName2[i];
	}

	// ---- Other townsperson talk ----

	public string getNPCNegativeCompanyHelpResponse(NPCControl npc) {
		if (personalityIndex(npc) == 1) {
			return "Why would I know that? Go and ask someone else.";
		}
		return pick(negativeHelp);
	}

	/// <summary>
	/// A townsperson tells the mayor a story, by personality; it waits for the next chat.
	/// </summary>
	public void getNPCStoryDialog(NPCControl npc) {
		npc.initDialog();
		string[] story = storyLines[personalityIndex(npc)];
		for (int i = 0; i < story.Length; i++) {
			npc.otherDialog[i] = story[i];
		}
		npc.dialogPending = true;
	}

	/// <summary>
	/// A townsperson the mayor nearly hit with a tool complains the next time they talk.
	/// </summary>
	public void getNPCAngryDialog(NPCControl npc, string withTool) {
		npc.initDialog();
		int p = personalityIndex(npc);
		if (p == 1) {
			npc.otherDialog[0] = "You nearly hit me with that " + withTool + "!";
			npc.otherDialog[1] = "Watch what you're doing!";
		} else if (p == 0) {
			npc.otherDialog[0] = "Whoa! Careful with that " + withTool + "!";
			npc.otherDialog[1] = "I almost lost my nose!";
		} else {
			npc.otherDialog[0] = "Hey! Watch where you swing that " + withTool + "!";
			npc.otherDialog[1] = "That was close.";
		}
		npc.dialogPending = true;
	}

	public void getNPCUrgentDialog(NPCControl npc) {
		npc.initDialog();
		npc.otherDialog[0] = "Mayor! Thank goodness you're here!";
		npc.otherDialog[1] = "Something is wrong in town. Please take a look around!";
		npc.dialogPending = true;
	}

	/// <summary>
	/// The town's characters (Mrs Mottershead, the adoption lady, the museum curator, the bank,
	/// the stores and the travelling traders) by who they are and how often they have talked
	/// (talkPhase 0 is the first meeting).
	/// </summary>
	public void getNPCCharacterDialog(NPCControl npc, NPCControl.characterType id, int talkPhase) {
		npc.initDialog();
		switch (id) {
		case NPCControl.characterType.MRSMOTTERSHEAD:
			getMrsMottersheadDialog(npc, talkPhase);
			break;
		case NPCControl.characterType.ADOPTION_WOMAN:
			if (pbs.childAdopted) {
				npc.otherDialog[0] = "Hello again, Mayor. How is your little one?";
				npc.otherDialog[1] = "Children grow up so fast. Teach them well.";
			} else if (talkPhase <= 0) {
				npc.otherDialog[0] = "Hello, Mayor. I look after children who need a home.";
				npc.otherDialog[1] = "One of them would love to live in your town.";
			} else {
				npc.otherDialog[0] = "Have you thought about adopting, Mayor?";
				npc.otherDialog[1] = "A child could be mayor one day.";
			}
			break;
		case NPCControl.characterType.MUSEUM_CURATOR:
			if (pbs.qc.takeQuestTalk(npc)) {
				break;
			}
			if (talkPhase <= 0) {
				npc.otherDialog[0] = "Welcome to the museum! I'm the curator.";
				npc.otherDialog[1] = "Bring me bugs, plants and minerals and I'll put them on show.";
			} else {
				npc.otherDialog[0] = pick(new string[] {"Hello again! Have you found anything new?", "Welcome back to the museum!"});
				npc.otherDialog[1] = "Let's see what you can donate today.";
			}
			break;
		case NPCControl.characterType.REAL_ESTATE_AGENT:
			if (talkPhase <= 0) {
				npc.otherDialog[0] = "Hello, I'm " + npc.characterName + ". I build the houses in this town.";
				npc.otherDialog[1] = "New houses bring new townsfolk. I can upgrade your house too.";
			} else {
				npc.otherDialog[0] = pick(new string[] {"Looking for a new house, Mayor?", "Back again? Let's talk houses."});
			}
			break;
		case NPCControl.characterType.BANK_TELLER:
			if (talkPhase <= 0) {
				npc.otherDialog[0] = "Welcome to the bank! I'm " + npc.characterName + ".";
				npc.otherDialog[1] = "Keep your coins here and they earn interest every day.";
			} else {
				npc.otherDialog[0] = pick(new string[] {"Here is your balance, Mayor.", "Your savings are growing nicely."});
			}
			break;
		case NPCControl.characterType.SHOPKEEPER:
			if (pbs.qc.takeQuestTalk(npc)) {
				break;
			}
			if (talkPhase <= 0) {
				npc.otherDialog[0] = "Welcome to my store! I'm " + npc.characterName + ".";
				npc.otherDialog[1] = "I sell seeds, tools and all sorts of things.";
			} else {
				npc.otherDialog[0] = pick(new string[] {"What can I get you today?", "Fresh stock today, Mayor!", "Have a look around!"});
			}
			break;
		case NPCControl.characterType.SELLKEEPER:
			if (talkPhase <= 0) {
				npc.otherDialog[0] = "Hello! I'm " + npc.characterName + ". I buy things.";
				npc.otherDialog[1] = "Bring me what you find around town and I'll pay you coins.";
			} else {
				npc.otherDialog[0] = pick(new string[] {"What have you got for me today?", "Anything to sell, Mayor?"});
			}
			break;
		case NPCControl.characterType.CLOTHESSTOREKEEPER:
			npc.otherDialog[0] = talkPhase <= 0 ? "Welcome to the boutique, darling!" : pick(new string[] {"Darling, you look fabulous!", "New clothes in today!"});
			npc.otherDialog[1] = "Try anything on you like.";
			break;
		case NPCControl.characterType.FORTUNE_TELLER:
			npc.otherDialog[0] = talkPhase <= 0 ? "Welcome, Mayor. I am " + npc.characterName + ". I see all." : "Ah, you return.";
			npc.otherDialog[1] = pick(new string[] {"I see... many flowers in your future.", "I see... a stranger coming to town.",
				"I see... coins. Lots of coins.", "I see... rain. Bring an umbrella."});
			break;
		case NPCControl.characterType.ARTIST_TRAVELLER:
		case NPCControl.characterType.BOTANIST_TRAVELLER:
		case NPCControl.characterType.FLEA_MARKET_TRAVELLER:
			if (talkPhase <= 0) {
				npc.otherDialog[0] = "Hello! I'm " + npc.characterName + ". I travel from town to town.";
				npc.otherDialog[1] = "Take a look at what I've brought this time.";
			} else if (talkPhase >= 5) {
				npc.otherDialog[0] = "You found one of my rare seeds! Wonderful!";
				npc.otherDialog[1] = "Look after it well.";
			} else {
				npc.otherDialog[0] = pick(new string[] {"Back again? Have a look!", "Everything must go!"});
			}
			break;
		default:
			getNPCDialog(npc);
			break;
		}
	}

	// Mrs Mottershead: her welcome, the town hall talks of the first home (taking the lumber for
	// the deed), the quest and her tips.
	private void getMrsMottersheadDialog(NPCControl npc, int talkPhase) {
		if (pbs.qc.takeQuestTalk(npc)) {
			return;
		}
		if (talkPhase <= 0) {
			npc.otherDialog[0] = "Welcome, Mayor! I'm Mrs Mottershead. I run the Town Hall.";
			npc.otherDialog[1] = "This town needs a lot of love. Let's get started!";
			return;
		}
		bool inTownHall = pbs.isInside && pbs.insideRoomID == PlayerBehaviourScript.ROOMIDS.TOWN_HALL;
		if (inTownHall && !pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.DEED, 0)
			&& pbs.hudcontrol.getTotalLumber() > 0 && pbs.hudcontrol.getTotalLumber() >= pbs.tutorialControl.getTotalLumberNeeded()) {
			for (int i = 0; i < 50 && pbs.hudcontrol.getTotalLumber() > 0; i++) {
				pbs.hudcontrol.removeObjectID(HUDControl.UIObjectID.QUEST_OBJECTS, 5);
			}
			npc.otherDialog[0] = "You brought all the lumber! Well done, Mayor.";
			npc.otherDialog[1] = "Here is the deed for your first home.";
			npc.otherDialog[2] = "Place it on a free plot and the builders will do the rest.";
			pbs.tutorialHandOverObject2(npc, (int)HUDControl.UIObjectID.DEED, 0);
			return;
		}
		if (pbs.hudcontrol.doesPlayerHaveThis(HUDControl.UIObjectID.DEED, 0)) {
			npc.otherDialog[0] = "You have your deed, Mayor.";
			npc.otherDialog[1] = "Find a free plot and place your house on it.";
			return;
		}
		npc.otherDialog[0] = pick(new string[] {"Hello, Mayor! How is the town today?", "Good to see you, Mayor."});
		npc.otherDialog[1] = pick(new string[] {"Remember, a beautiful town brings new townsfolk.", "Don't forget today's task.",
			"The museum would love your donations.", "Town upgrades are on sale here at the Town Hall."});
	}

	// ---- The adopted child ----

	/// <summary>
	/// What the child says on meeting the mayor, at slot: a greeting, or (childNeedsToLearn 1) a
	/// wish to learn, or (2) what it has just learned.
	/// </summary>
	public void getChildDialog(NPCControl npc, int slot) {
		npc.initDialog();
		if (npc.childNeedsToLearn == 1) {
			setLine(npc, slot, "I'm bored. Can you teach me something?");
		} else if (npc.childNeedsToLearn == 2) {
			int skill = npc.childIsLearning;
			for (int i = 0; i < npc.childHasLearned.Length; i++) {
				if (npc.childHasLearned[i] > 0) {
					skill = i;
				}
			}
			if (skill >= 0 && skill < skillNames.Length) {
				setLine(npc, slot, "I learned all about " + skillNames[skill] + "! Now I can help you!");
			} else {
				setLine(npc, slot, "I learned something new today!");
			}
		} else if (npc.cg != null && npc.cg.age < 10f) {
			setLine(npc, slot, pick(new string[] {"Hi! Hi! Hi!", "Can we play?", "Look what I found! A pebble!"}));
		} else {
			setLine(npc, slot, pick(new string[] {"Hey. What's up?", "Hi there!", "Oh, hello."}));
		}
	}

	public void getChildDialogFollowUp(NPCControl npc, int slot) {
		setLine(npc, slot, npc.childNeedsToLearn == 1 ? "What should I learn?" : "What should I do?");
	}

	/// <summary>
	/// The player's command of that number (NPCControl.childCommands, STAY_CLOSE being 0).
	/// </summary>
	public string getAdoptedChildCommands(int i) {
		if (i < 0 || i >= childCommandTexts.Length) {
			return "";
		}
		return childCommandTexts[i];
	}

	/// <summary>
	/// 1 to 3: learn farming, bug catching, town maintenance; 10 to 12: help with them.
	/// </summary>
	public string getAdoptedChildHelpDirectives(int i) {
		if (i >= 1 && i <= 3) {
			return childCommandTexts[(int)NPCControl.childCommands.LEARN_FARMING + i - 1];
		}
		if (i >= 10 && i <= 12) {
			return childCommandTexts[(int)NPCControl.childCommands.HELP_GROW_FOOD + i - 10];
		}
		return "";
	}

	/// <summary>
	/// The command a child menu line stands for, or -1 for none (never mind).
	/// </summary>
	public int getChildCommandForLine(string line) {
		string s = line.StartsWith("> ") ? line.Substring(2) : line;
		for (int i = 0; i < childCommandTexts.Length; i++) {
			if (s == childCommandTexts[i]) {
				return i;
			}
		}
		if (s == dt.childLearningCommandsOutside[1]) {
			return (int)NPCControl.childCommands.STAY_CLOSE;
		}
		if (s == dt.childLearningCommandsOutside[2]) {
			return (int)NPCControl.childCommands.GO_PLAY;
		}
		return -1;
	}

	/// <summary>
	/// The child's answer to a command: the one the player has just chosen (adoptedChildOptionMade)
	/// when there is one, else cmd.
	/// </summary>
	public void addCommandResponse(NPCControl npc, NPCControl.childCommands cmd) {
		int c = (int)cmd;
		if (pbs.adoptedChildOptionMade >= 0 && pbs.adoptedChildOptionMade < childCommandResponses.Length) {
			c = pbs.adoptedChildOptionMade;
		}
		if (c < 0 || c >= childCommandResponses.Length) {
			setLine(npc, 0, "Okay!");
			return;
		}
		setLine(npc, 0, childCommandResponses[c]);
	}

	// ---- The player ----

	public string getPlayerSalutation() {
		int h = pbs.hudcontrol.timeofdayhours >= 0 ? pbs.hudcontrol.timeofdayhours : System.DateTime.Now.Hour;
		if (Random.value < 0.5f) {
			if (h >= 5 && h < 12) {
				return "Good morning!";
			}
			if (h >= 12 && h < 18) {
				return "Good afternoon!";
			}
			if (h >= 18) {
				return "Good evening!";
			}
		}
		return pick(salutations);
	}

	public string getPlayerChildSalutation() {
		return pick(childSalutations);
	}

	public string getAffirmativePlayerResponse() {
		return pick(affirmativeResponses);
	}

	public string getNegativePlayerResponse() {
		return pick(negativeResponses);
	}

	/// <summary>
	/// The player's thought after a favour, by favour type (NPCControl.favourTypes).
	/// </summary>
	public string getThought(string objectName, int type) {
		switch ((NPCControl.favourTypes)type) {
		case NPCControl.favourTypes.BUG:
			return "Where can I catch\n" + withArticle(objectName) + "?";
		case NPCControl.favourTypes.MINERAL:
			return "I need to find some\n" + objectName + ".";
		case NPCControl.favourTypes.SEED:
			return "Where can I find\n" + withArticle(objectName) + "?";
		case NPCControl.favourTypes.PLANT:
			return "I should grow\n" + withArticle(objectName) + ".";
		case NPCControl.favourTypes.FURNITURE:
			return "I need to get\n" + withArticle(objectName) + ".";
		default:
			return "I must find\n" + withArticle(objectName) + ".";
		}
	}

	// ---- The conversation ----

	/// <summary>
	/// Readies the conversation with npc: a pending bestie question is asked, the speakers' names
	/// are set, and both sides start from their first line.
	/// </summary>
	public void setNPCDialog(NPCControl npc) {
		if (npc.bestieQuestionPending) {
			npc.initDialog();
			npc.otherDialog[0] = "Mayor, you've been so kind to me.";
			npc.otherDialog[1] = "Will you be my bestie?";
		}
		pbs.otherDialogPnt = 0;
		pbs.playerDialogPnt = 0;
		if (pbs.otherSpeechName != null) {
			pbs.otherSpeechName.text = npc.characterName;
		}
		if (pbs.playerSpeechName != null && pbs.hudcontrol.playerName != null) {
			pbs.playerSpeechName.text = pbs.hudcontrol.playerName.text;
		}
	}

	// ---- Text layout ----

	/// <summary>
	/// The text broken into lines of at most len characters, at spaces (a longer word keeps its own
	/// line).
	/// </summary>
	public string returnSplitString(string s, int len) {
		if (string.IsNullOrEmpty(s) || len <= 0) {
			return s;
		}
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		string[] paragraphs = s.Split('\n');
		for (int p = 0; p < paragraphs.Length; p++) {
			if (p > 0) {
				sb.Append('\n');
			}
			int lineLen = 0;
			string[] words = paragraphs[p].Split(' ');
			for (int w = 0; w < words.Length; w++) {
				if (words[w].Length == 0) {
					continue;
				}
				if (lineLen > 0 && lineLen + 1 + words[w].Length > len) {
					sb.Append('\n');
					lineLen = 0;
				} else if (lineLen > 0) {
					sb.Append(' ');
					lineLen++;
				}
				sb.Append(words[w]);
				lineLen += words[w].Length;
			}
		}
		return sb.ToString();
	}

	public string getSplitString(string s, int len) {
		return returnSplitString(s, len);
	}

	// ---- Helpers ----

	private int personalityIndex(NPCControl npc) {
		return Mathf.Clamp((int)npc.personality, 0, greetings.Length - 1);
	}

	// "a" or "an" before a name.
	private static string withArticle(string name) {
		if (string.IsNullOrEmpty(name)) {
			return name;
		}
		return ("AEIOUaeiou".IndexOf(name[0]) >= 0 ? "an " : "a ") + name;
	}

	private static string pick(string[] lines) {
		return lines[Random.Range(0, lines.Length)];
	}

	private static void setLine(NPCControl npc, int slot, string line) {
		if (slot >= 0 && slot < npc.otherDialog.Length) {
			npc.otherDialog[slot] = line;
		}
	}
}
