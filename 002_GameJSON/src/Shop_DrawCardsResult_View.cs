using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shop_DrawCardsResult_View : View
{
	#region Local class
	public class CardStore
	{
		public Card card;
		public readonly MenuIcon menuIcon;
		public readonly CardIcon cardIcon;
		public readonly bool isNew;

		private int[] blackCardMonsters = new int[] { 1518, 1579, 1738 };
		private int[] goldCardMonsters = new int[] { };

		public CardStore(Card card, bool isNew)
		{
			this.isNew = isNew;
			this.card = card;
			this.cardIcon = CardIcon.Create(card, null);
			if(card.isIngredient)
			{
				Card tempCard = new Card(card.monsterId, 1, 1, 1, 0, 0, 0, true, 0);
				tempCard.isIngredient = card.isIngredient;

				this.card = tempCard;
				UnityEngine.Object.Destroy(this.cardIcon.gameObject);
				this.cardIcon = CardIcon.Create(tempCard, null);
			}
			Monster.RareType rare = this.card.rare;
			if(card.isIngredient)
			{
				rare = Game.database.monsters[this.card.monsterId].rare;
			}
			switch(rare)
			{
				case Monster.RareType.BRONZE:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_BRONZE, null);
					break;
				case Monster.RareType.SILVER:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_SILVER, null);
					break;
				case Monster.RareType.GOLD:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_GOLD, null);
					break;
				case Monster.RareType.PLATINUM:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_PLATINUM, null);
					break;
				case Monster.RareType.BLACK:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_BLACK, null);
					break;
				case Monster.RareType.DISNEY:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.LUCKYDRAW_DISNEY, null);
					break;
				case Monster.RareType.XYSWORD:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_XYSWORD, null);
					break;
				case Monster.RareType.PALADIN:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_PALADIN, null);
					break;
				case Monster.RareType.PINBALL:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_PINBALL, null);
					break;
				case Monster.RareType.MONOPOLY:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_MONOPOLY, null);
					break;
				case Monster.RareType.ZENTATIX:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_ZENTATIX, null);
					break;
				case Monster.RareType.HxH:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_HxH, null);
					break;
				case Monster.RareType.YUYUHAKUSHO:
				case Monster.RareType.YUYUHAKUSHO_V2:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_YUYUHAKUSHO, null);
					break;
				case Monster.RareType.MUSICNOTEA:
				case Monster.RareType.MUSICNOTEB:
				case Monster.RareType.MUSICNOTEC:
				case Monster.RareType.MUSICNOTED:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_MUSICNOTE, null);
					break;
				case Monster.RareType.KONOSUBA:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_KONOSUBA, null);
					break;
				case Monster.RareType.FAIRYTAIL:
				case Monster.RareType.FAIRYTAIL_NONDIAMOND:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_FAIRYTAIL, null);
					break;
				case Monster.RareType.FALLEN:
				case Monster.RareType.THREEKINGDOM:
				case Monster.RareType.DAIWA:
				case Monster.RareType.ROUNDTABLEKNIGHT:
				case Monster.RareType.SENGOKU:
				case Monster.RareType.PILI:
				case Monster.RareType.ZODIAC_2017:
				case Monster.RareType.KOF:
				case Monster.RareType.FLOWERSPIRIT:
				case Monster.RareType.CTHULHU:
				case Monster.RareType.THREEKINGDOMVOL2:
				case Monster.RareType.EIGHTIMMORTALS:
				case Monster.RareType.CRASHFEVER:
				case Monster.RareType.INDIA:
				case Monster.RareType.THERIANTHROPY:
				case Monster.RareType.ANCIENTCELEBRITY:
					if(blackCardMonsters.Contains(card.monsterId))
					{
						this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_BLACK, null);
					}
					else if(goldCardMonsters.Contains(card.monsterId))
					{
						this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_GOLD, null);
					}
					else
					{
						this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_PLATINUM, null);
					}
					break;					
				default:
					this.menuIcon = MenuIcon.Create(MenuIcon.IconType.CARD_NORMAL, null);
					break;
			}
			this.menuIcon.isNew = isNew;

			this.menuIcon.transform.localPosition = Vector3.zero;
			this.cardIcon.transform.localPosition = Vector3.zero;
			this.cardIcon.gameObject.SetActive(false);
		}
	}
	#endregion

    private System.Action _nextAction;
	public Button touchDectection;

	public tk2dSlicedSprite cardContainerBackGround_9Sprite;
	public ContainerObject cardsContainer;
	public Transform cardsContainer_T;
	private List<CardStore> _cardStores;

	public ContainerObject headingContainer;
	public TextContent heading_TC;

	private Luckydraw luckydraw;
	public override void Setup(ViewData data = null)
	{
		this.luckydraw = data.paramObject<Luckydraw>("KEY_LUCKYDRAW_OBJECT");
		base.Setup(data);
	}

	private int showCardCursor;
	
    public override bool ShouldEnterScene()
    {
		if(this.luckydraw == null)
		{
			Debug.LogError("Missing LuckyDraw object");
			return false;
		}

		_titleName = Locale.t("MENU_13_1");
        _rightBtnName = Locale.t("LABEL_OK");

		this.headingContainer.ForceOut();
		this.cardsContainer.ForceOut();
		this.heading_TC.Text = Locale.t("DIALOG_14_1", "@num", Game.runtimeData.user.friendPoint);

		if(!this.luckydraw.isFriendPointDraw)
		{
			_titleName = Locale.t("LABEL_498");
			this.headingContainer.SetActive(false);
		}

		if(!this.luckydraw.isMultiCards)
		{
			Destroy(this.cardsContainer.gameObject);
			this.cardsContainer = null;
			ViewController.SwitchView(delegate(){
				ViewController.waiting = false;
				CardViewController.CardGet(this.luckydraw.cards[0], delegate() {
					ViewController.SwitchView(this.luckydraw.afterDrawView);
				});
			});
			return false;
		}

		MenuLayer.EnableMenuBackground();

		this._CreateCards();

		this.touchDectection.onTap += this._Next;

        return base.ShouldEnterScene();
    }

    private void _Next()
    {
        if (_nextAction != null)
        {
            _nextAction();
        }
    }

    public override float OnEnter()
    {
		AudioController.bgm.FadeIn();
        titleBar.OnEnter();
        backBtn.OnEnter();
        this.headingContainer.OnEnter();
        return cardsContainer.OnEnter(0.025f, 0f, 0f, 0f, null);
    }

    public override float OnExit()
    {
		if(this.cardsContainer == null)
		{
			return 0f;
		}

        base.OnExit();

        this.headingContainer.OnExit();

		return cardsContainer.OnExit(0.025f, 0f, 0f, 0f, null);
    }

    public override void OnEnterDidFinish()
    {
        base.OnEnterDidFinish();

		this.showCardCursor = 0;
        this._nextAction = () =>
        {
            this._nextAction = null;
            StartCoroutine(this._ShowNextCard());
        };
    }

    IEnumerator _ShowNextCard()
    {
		if(showCardCursor < _cardStores.Count)
        {
			CardStore cardStore = _cardStores[showCardCursor];
			this.showCardCursor ++;

			if(cardStore.isNew)
			{			
				yield return new WaitForSeconds(0.25f);
				
				cardStore.menuIcon.playSparkAnimation(delegate() {
					AudioController.bgm.FadeOut();

					Game.runtimeData.isNewCard = true;
					Game.runtimeData.AddNewCardList(cardStore.card.monsterId);

					CardViewController.CardGet(cardStore.card, cardStore.cardIcon, delegate() {
						if(cardStore.menuIcon != null)
							cardStore.menuIcon.gameObject.SetActive(false);
						if(cardStore.cardIcon != null)
							cardStore.cardIcon.gameObject.SetActive(true);
						StartCoroutine(this._ShowNextCard());
					}, true);
				});
			}
			else
			{
				if(cardStore.menuIcon != null)
					cardStore.menuIcon.gameObject.SetActive(false);
				if(cardStore.cardIcon != null)
				{
					cardStore.cardIcon.gameObject.SetActive(true);
					cardStore.cardIcon.PlayAnimationShinningFast();
				}
				AudioController.sfx.Play(TOS.SfxId.CARD_CHANGE);
				yield return new WaitForSeconds(0.5f);

				StartCoroutine(this._ShowNextCard());
			}
		}
		else
		{
			this.touchDectection.gameObject.SetActive(false);
			this.setUpRightBtn();
		}
    }
	
	public void setUpRightBtn()
	{
		menuBtn_R.OnEnter();
		menuBtn_R.onTap = (delegate(){
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			ViewController.SwitchView(this.luckydraw.afterDrawView);
		});
	}

    public override void BackPressed()
    {
        base.BackPressed();
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(this.luckydraw.afterDrawView);
    }

    private void _CreateCards()
    {
        _cardStores = new List<CardStore>();

		Vector3 tempVector = new Vector3(30,-30,-10);

		this.luckydraw.cards.ForEach(delegate(Card card ) {
			// check ว่าใบนี้ใช่ใบที่เก็บไว้ใน Store เพื่อรับ Multi หรือป่าว
			bool isNew = !Game.runtimeData.storedCollectedMonstersId.Contains(card.monsterId);
			Game.runtimeData.storedCollectedMonstersId.Add(card.monsterId);
			
			CardStore cardStore = new CardStore(card, isNew);
			_cardStores.Add(cardStore);

			cardStore.menuIcon.transform.parent = cardsContainer_T;
			cardStore.menuIcon.transform.localPosition = tempVector;
			cardStore.menuIcon.transform.localScale = Vector3.one;

			cardStore.cardIcon.transform.parent = cardsContainer_T;
			cardStore.cardIcon.transform.localPosition = tempVector;
			cardStore.cardIcon.transform.localScale = Vector3.one;

			if(_cardStores.Count % 5 == 0)
			{
				tempVector.x = 30;
				tempVector.y -= 130;
			}
			else
			{
				tempVector.x += 120;
			}
		});

		if(_cardStores.Count > 5)
		{
			this.cardContainerBackGround_9Sprite.dimensions = new Vector2(580, 265);
		}
		else
		{
			this.cardContainerBackGround_9Sprite.dimensions = new Vector2(580, 145);
		}
    }
}
