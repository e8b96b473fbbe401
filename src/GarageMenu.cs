/*
 * Drives the garage screen, which shows one car from CarList at a time and sells it for the coins
 * held by DataManager. Each time the screen is enabled, it finds DataManager, resets to the first
 * car, redraws, and subscribes to the reward-video event. Disabling unsubscribes, so rewards pay
 * only while the screen is open. The arrow and buy buttons change or use numberCar and redraw
 * through ShowSelectCar. numberCar indexes CarList, carCosts and carBought alike, so all three
 * must list the cars in the same order.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class GarageMenu : MonoBehaviour
{
    public enum CarType
    {
        Excavator,
        Dozer,
        CraneAuto,
        Truck,
        CraneTower
    }

    public Button Earn;
    public Text MoneyText;
    public Text CostText;
    public Button LeftButton, RightButton;
    public GameObject cheatButton;
    public Image CoinSpriteImage; //Картинка монетки воявившаяся после покупки
    public List<GameObject> CarList;
    private int numberCar; //Текущая машина
    private int countCar; //Количество машинок в списке

    private DataManager Data;
    /// <summary>
    /// ShowSelectCar and ClickButtonBuy index this array with numberCar, so it needs one price for
    /// every car in CarList.
    /// </summary>
    private int[] carCosts = new []{0, 3500, 2600, 1100, 4200}; //Стоимость машин (смотрим их порядок в списке UI/Panel_Garage/CarList)

    private Transform specCamPosition; //specCameraPosition of Car to Lerp camPoition 
    /// <summary>
    /// The camera goes back here whenever the selected car has no SpecCamPosition child.
    /// </summary>
    private Vector3 startCamPosition;

    void Awake()
    {
        Debug.Log("garageAwake");
        if (startCamPosition == Vector3.zero)
            startCamPosition = Camera.main.transform.position;
    }

    private void OnEnable()
    {
        //При активации страницы "Гараж" узнаем, сколько было денег при загрузке сохранения и сколько всего машинок в списке

        Data = FindObjectOfType<DataManager>();

        //Видимость кнопки BonusButton: видимость автоматическая бонуса за просмотр рекламного видео
        Earn.interactable = MIBEVO_Show.IncentivizedAvailable;

        //Активность кнопки: только для отладки
        cheatButton.SetActive(Debug.isDebugBuild);

        SetInitialCarNumber();

        countCar = CarList.Count;
        ShowSelectCar();

        // Paired with the removal in OnDisable, so each open screen holds exactly one handler and
        // a reward pays once.
        MIBEVO_Show.IncentivizedComplited += GiveReward;
    }

    /// <summary>
    /// Adds 35 coins for each completed video, saves at once and refreshes the balance label.
    /// </summary>
    private void GiveReward()
    {
        //Добавили поолучение бонуса при просмотре видео рекламы

        Data.cash += 35;
        Data.Save();
        MoneyText.text = Data.cash.ToString();
    }

    private void OnDisable()
    {
        //Удалили добавления бонуса
        
        MIBEVO_Show.IncentivizedComplited -= GiveReward;
    }

    /// <summary>
    /// A direction of 0 steps back and any other value steps forward. There is no wrap-around; the
    /// arrows disabled at the ends keep the index in range.
    /// </summary>
    public void ClickButtonArrow(int direction)
    {
        //Изменение на 1 в зависимости от клика стрелу назад или вперед

        if (direction == 0)
            numberCar--;
        else
            numberCar++;

        specCamPosition = null;
        // FindChild looks among the car's children by name. A car without that child sends the
        // camera back to its starting point.
        specCamPosition = CarList[numberCar].transform.FindChild("SpecCamPosition");

        // DOTween glides the camera there over 0.5 seconds instead of jumping.
        if(specCamPosition)
            Camera.main.transform.DOMove(specCamPosition.position, 0.5f);
        else
            Camera.main.transform.DOMove(startCamPosition, 0.5f);

        ShowSelectCar();
    }

    private void ShowSelectCar()
    {
        //Показываем только выбранную машину в списке.
        
        //Определяет в какую сторону доступно листание

        LeftButton.interactable = numberCar > 0;
        // With 5 cars, only Right is usable at index 0 and only Left at index 4.
        RightButton.interactable = numberCar < (countCar - 1);
        
        foreach (var car in CarList)
            car.SetActive(false);

        CarList[numberCar].SetActive(true);

        //Обновляем надпись про текущая сумму денег, если, например, вернулись со страницы Карту и где-то еще потратили.
        MoneyText.text = Data.cash.ToString();
        //Проверяем массив куплен/некуплен и выводим куплено или надпись о стоимости машины и возмождности покупки
        
        //Временный костыль чтобы массив bought создавался при старте игры 
        if(Data.carBought.Length < 1)
            Data.Initialize();
        
        // One label serves both cases: an unbought car shows its price panel and coin, and a
        // bought car hides them and reads GO.
        if (!Data.carBought[numberCar])
        {
            //Если "не куплен" показываем, что машину можно купить и за какую сумму
            CostText.transform.parent.gameObject.SetActive(true);
            CostText.text = carCosts[numberCar].ToString();
            CoinSpriteImage.enabled = true;
        }
        else
        {
            //Если "куплен" не пишем про возможность купить и пишем GO
            CostText.transform.parent.gameObject.SetActive(false);
            CostText.text = "GO     ";
            CoinSpriteImage.enabled = false;
        }
    }

    /// <summary>
    /// numberCar always ends at 0, so every visit to the garage starts on the first car.
    /// </summary>
    private void SetInitialCarNumber()
    {
        //Задаем, что при первом входе в гараж показана будет машина 0

        numberCar = -1;
        if (numberCar == -1)
            numberCar = 0;
    }

    private void SetCurrentCar(int carNumber)
    {
    }

    public void ClickButtonBuy()
    {
        //Действие по кнопке "Купить"

        if (Data.carBought[numberCar])
            return;

        // With 3600 coins, car 1 (3500) can be bought, leaving 100. Car 4 (4200) cannot be bought,
        // and nothing happens.
        if (Data.cash >= carCosts[numberCar])
        {
            Data.carBought[numberCar] = true;
            Data.cash -= carCosts[numberCar];
            // Saving before the redraw keeps the purchase, and the view then shows GO and the new
            // balance.
            Data.Save();
            ShowSelectCar();
        }
    }

    /// <summary>
    /// The coins are neither saved nor shown until the next ShowSelectCar redraws MoneyText.
    /// </summary>
    public void ClickButtonCheat()
    {
        //Определили сколько добавлять денег при клике на "чит"

        Data.cash += 10000;
    }

    private void Update()
    {
        // Polled every frame, so the button follows video availability while the screen stays
        // open.
        Earn.interactable = MIBEVO_Show.IncentivizedAvailable;      
    }

    public void EarnButton()
    {
        MIBEVO_Show.Instance.ShowIncentivized();
    }
}
