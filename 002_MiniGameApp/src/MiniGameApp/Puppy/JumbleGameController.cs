/*
 * Runs the puppy's shell game. StartGame resets the score, enters the Game state and calls
 * SetUpRound. SetUpRound clears the old foods, blocks input, picks a target, spawns Score + 2
 * foods, and after a one-second tween shows the target in the thought bubble. When the bubble
 * closes, HideFood covers every food, and JumbleFood swaps random pairs one at a time before
 * enabling input. AnswerCheck scores a correct pick and after one second starts another round, or
 * ends the game at five points; a wrong pick ends the game.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


namespace MiniGameApp.Puppy
{
    public class JumbleGameController : MonoBehaviour
    {
        /// <summary>
        /// Seconds the thought bubble shows the target before the foods are covered.
        /// </summary>
        private const float FOOD_PREVIEW_DELAY = 3f;
        private const float SWAP_SPEED = 1f;

        /// <summary>
        /// Rounds use Score + STARTING_FOOD_COUNT foods.
        /// </summary>
        private const int STARTING_FOOD_COUNT = 2;

        public enum FoodType
        {
            Apple, BabyCarrots, Biscuit, Bone, Dogfood, GreenBeans, Mango, Orange, Onigiri, Salmon, Watermelon, Yogurt
        };

        /// <summary>
        /// Set by the first Awake; PuppyScorer and MiniGameScene reach the controller through
        /// GetInstance.
        /// </summary>
        private static JumbleGameController _instance;
        private int _score;

        /// <summary>
        /// Spawned food objects of the current round, in spawn order; ClearFood destroys them.
        /// </summary>
        [SerializeField]
        private List<GameObject> activeFoodObjectList = new List<GameObject>();
        /// <summary>
        /// Prefab table searched by GetFoodObjectOfFoodType, where the first entry with a matching
        /// foodType wins. It needs an entry for every type that can be drawn.
        /// </summary>
        public List<FoodObject> foodObjectList = new List<FoodObject>();
        /// <summary>
        /// Distinct food types of the current round; PopulateActiveFoodList always includes
        /// targetFood.
        /// </summary>
        public List<FoodType> activeFoodList = new List<FoodType>();
        public FoodType targetFood;

        /// <summary>
        /// Set false at the start of each round and true only after jumbling completes.
        /// </summary>
        public bool isEnableInput;

        public int Score { get { return _score; } }
        /// <summary>
        /// Starts as an empty delegate, so raising it with no subscribers cannot throw.
        /// </summary>
        public event Action onScoreChange = () => { };


        public static JumbleGameController GetInstance()
        {
            return _instance;
        }

        public void StartGame()
        {
            _score = 0;
            onScoreChange();
            MiniGameScene.instance.changeState(MiniGameScene.MiniGameState.Game);
            SetUpRound();
        }

        public void JuggleFood(Action callback)
        {
            // Picks two distinct indices by redrawing the second. This needs at least two foods;
            // rounds start at two, so that holds.
            int firstSelection = UnityEngine.Random.Range(0, activeFoodObjectList.Count);
            int secondSelection = UnityEngine.Random.Range(0, activeFoodObjectList.Count);
            while (secondSelection == firstSelection)
            {
                secondSelection = UnityEngine.Random.Range(0, activeFoodObjectList.Count);
            }
            SwapObjectPosition(activeFoodObjectList[firstSelection].gameObject, activeFoodObjectList[secondSelection].gameObject, callback);
        }


        public void EndGame()
        {
            MiniGameScene.instance.changeState(MiniGameScene.MiniGameState.postGame);
        }

        public void AnswerCheck(FoodType foodType)
        {

            if (foodType == targetFood)
            {
                _score++;
                PuppyController.GetInstance().ShowCorrect();
                onScoreChange();
                // Both outcomes wait one second through a tween, giving the puppy's reaction time
                // to play.
                if (Score >= 5)
                {
                    LeanTween.value(this.gameObject, 0f, 1f, 1f).setOnComplete(EndGame);
                }
                else
                {
                    LeanTween.value(this.gameObject, 0f, 1f, 1f).setOnComplete(SetUpRound);
                }
            }
            else
            {
                PuppyController.GetInstance().ShowWrong();
                // A single wrong pick ends the game regardless of the score.
                LeanTween.value(this.gameObject, 0f, 1f, 1f).setOnComplete(EndGame);
            }
        }

        private IEnumerator ShowTargetFood(Action callback = null)
        {
            bool temp = false;
            // The coroutine ends at once. The tween shows the bubble after one second, and the
            // callback runs when the bubble closes FOOD_PREVIEW_DELAY seconds later.
            LeanTween.value(this.gameObject, 0f, 1f, 1f).setOnComplete(() =>
                {
                    PuppyController.GetInstance().ShowThought();
                    ThoughtBubbleController.GetInstance().ShowBubble(targetFood, FOOD_PREVIEW_DELAY, callback);
                });
            yield return null;
        }

        private IEnumerator JumbleFood(Action callback = null)
        {
            bool isDoneWaiting = false;
            // Waits one second after the foods are covered before the first swap.
            LeanTween.value(this.gameObject, 0f, 1f, 1f).setOnComplete(() =>
                {
                    isDoneWaiting = true;
                });
            while (!isDoneWaiting)
            {
                yield return null;
            }

            // The integer Random.Range excludes its upper bound. Example: Score 0 gives 2 foods
            // and 4 or 5 swaps; Score 3 gives 5 foods and 10 to 14 swaps.
            int juggleCount = UnityEngine.Random.Range((Score + STARTING_FOOD_COUNT) * 2, (Score + STARTING_FOOD_COUNT) * 3);
            bool isDoneJuggling;
            while (juggleCount > 0)
            {
                isDoneJuggling = false;
                JuggleFood(new Action(() =>
                   {
                        isDoneJuggling = true;
                   })
                );
                // Swaps run strictly one after another, each lasting the one-second tween in
                // SwapObjectPosition.
                while (!isDoneJuggling)
                {
                    yield return null;
                }
                juggleCount--;
            }
            yield return null;
            // The callback (EnableInput from HideFood) runs one frame after the last swap.
            if (callback != null)
            {
                callback();
            }
        }

        private void OnEnable()
        {
            // Subscribes only while enabled; OnDisable removes the handler from the static event.
            MiniGameScene.SetPause += OnPause;
        }

        private void OnDisable()
        {
            MiniGameScene.SetPause -= OnPause;
        }

        private void OnPause()
        {
            if (MiniGameScene.instance.IsPause)
            {
                // pauseAll and resumeAll act on every LeanTween tween, including those started by
                // the thought bubble and other objects.
                LeanTween.pauseAll();
            }
            else
            {
                LeanTween.resumeAll();
            }
        }


        public void Home(bool showPopUp)
        {
            // The settings screen is hidden while the popup is open; OnCloseConfirmationPopUp
            // shows it again if the player backs out.
            MiniGameScene.instance.settingsScreen.SetActive(false);
            if (showPopUp)
            {
                JalmeDex.ConfirmationPopUp.ShowPopUp(MiniGameScene.HOME_TEXT, OnHome, OnCloseConfirmationPopUp, true);
            }
            else
            {
                OnHome();
            }
        }

        private void OnHome()
        {
            SceneHelper.ChangeSceneTo("PetCareScene");
        }

        public void Retry(bool showPopUp)
        {
            MiniGameScene.instance.settingsScreen.SetActive(false);
            if (showPopUp)
            {
                JalmeDex.ConfirmationPopUp.ShowPopUp(MiniGameScene.RETRY_TEXT, OnRetry, OnCloseConfirmationPopUp, true);
            }
            else
            {
                OnRetry();
            }
        }

        private void OnCloseConfirmationPopUp()
        {
            MiniGameScene.instance.settingsScreen.SetActive(true);
        }

        private void OnRetry()
        {
            // Set before the reload so that MiniGameScene.onShowPregame in the reloaded scene
            // starts the game at once.
            MiniGameScene.isRetry = true;
            SceneHelper.ChangeSceneTo(Application.loadedLevelName);
        }


        // Use this for initialization
        void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }

            // Besides registering the instance, this only logs the three lerped values -4, 0 and
            // 4; no state changes.
            float increment = 1f / 3;
            for (int i = 0; i < 3; i++)
            {
                Debug.Log(Mathf.Lerp(-4f, 4f, i / 2f));
            }
        }

        void SetUpRound()
        {
            // Old foods are cleared and input is blocked before anything new appears, so no stale
            // object can be picked.
            ClearFood();
            DisableInput();
            GenerateTargetFood();
            // Both coroutines start in the same frame. Spawning adds one food per frame, while
            // HideFood covers only the objects already in activeFoodObjectList.
            StartCoroutine(SpawnFood(Score + STARTING_FOOD_COUNT));
            StartCoroutine(ShowTargetFood(new Action(HideFood)));
        }

        void HideFood()
        {
            foreach (GameObject go in activeFoodObjectList)
            {
                go.GetComponent<FoodObject>().CloseCover();
            }
            // Input opens only when jumbling finishes.
            StartCoroutine(JumbleFood(new Action(EnableInput)));
        }

        void EnableInput()
        {
            isEnableInput = true;
        }

        void DisableInput()
        {
            isEnableInput = false;
        }
        /// <summary>
        /// Draws from the first six FoodType values, Apple through GreenBeans, because the integer
        /// upper bound 6 is excluded.
        /// </summary>
        void GenerateTargetFood()
        {
            // Generates which food to focus on
            targetFood = (FoodType)UnityEngine.Random.Range(0, 6); //0-5
        }
        /// <summary>
        /// Spawns a number of food objects, and positions them nicely
        /// </summary>
        /// <returns>The food.</returns>
        IEnumerator SpawnFood(int foodCount)
        {
            // Score stays below 5 while rounds run, so foodCount ranges from 2 to 6, within the
            // clamp of GenerateFoodPositions.
            Vector2[] spawnPositions = GenerateFoodPositions(foodCount);
            PopulateActiveFoodList(foodCount, targetFood);
            int cnt = 0;
            while (cnt < activeFoodList.Count)
            {
                FoodObject food = (FoodObject)Instantiate(GetFoodObjectOfFoodType(activeFoodList[cnt]),
                                                          (Vector3)spawnPositions[cnt], Quaternion.identity);
                yield return null;                                                                                      // wait one frame for instantition
                if (food != null)
                {
                    activeFoodObjectList.Add(food.gameObject);
                }
                cnt++;
            }
        }

        void ClearFood()
        {
            activeFoodList.Clear();
            foreach (GameObject go in activeFoodObjectList)
            {
                Destroy(go);
            }
            activeFoodObjectList.Clear();
        }


        FoodObject GetFoodObjectOfFoodType(FoodType _foodType)
        {
            foreach (FoodObject foodObject in foodObjectList)
            {
                if (foodObject.foodType == _foodType)
                {
                    return foodObject;
                }
            }
            return null;
        }

        void PopulateActiveFoodList(int foodCount, FoodType targetFood)
        {
            // Builds a list of distinct types by retrying on duplicates. When one slot is left and
            // the target is still missing, the target fills it. Example: foodCount 3, list [Bone,
            // Apple], target Biscuit gives [Bone, Apple, Biscuit]. Only six types can be drawn, so
            // foodCount must not exceed 6.
            while (activeFoodList.Count < foodCount)
            {
                FoodType newFood = (FoodType)UnityEngine.Random.Range(0, 6);   //0-5
                if (activeFoodList.Count == (foodCount - 1) && !activeFoodList.Contains(targetFood))
                {
                    Debug.Log("adding " + newFood);
                    activeFoodList.Add(targetFood);
                }
                else if (!activeFoodList.Contains(newFood))
                {
                    Debug.Log("adding " + newFood);
                    activeFoodList.Add(newFood);
                }
            }
        }

        Vector2[] GenerateFoodPositions(int foodCount)
        {
            // Clamps the count to 1..6, and the returned array has that clamped length.
            foodCount = Mathf.Clamp(foodCount, 1, 6);
            Vector2[] spawnPositions = new Vector2[foodCount];
            switch (foodCount)
            {
                case 1:
                    spawnPositions[0] = Vector2.zero;
                    break;
                case 2:
                    for (int i = 0; i < foodCount; i++)
                    {
                        // Two foods: x = Lerp(-3, 3, i / 1) gives -3 and 3 on the row y = -1.
                        spawnPositions[i] = new Vector2(Mathf.Lerp(-3f, 3f, i / Mathf.Clamp(foodCount - 1f, 1, foodCount)), -1);
                    }
                    break;
                case 3:
                    for (int i = 0; i < foodCount; i++)
                    {
                        // Three foods: i / 2 gives t = 0, 0.5 and 1, so x is -4, 0 and 4.
                        spawnPositions[i] = new Vector2(Mathf.Lerp(-4f, 4f, i / Mathf.Clamp(foodCount - 1f, 1, foodCount)), -1);
                    }
                    break;
                case 4:
                    for (int i = 0; i < foodCount; i++)
                    {
                        if (i < 2)
                        {
                            // Four foods: two at x -2 and 2 on y 0.3, then two at -3 and 3 on y
                            // -2.
                            spawnPositions[i] = new Vector2(Mathf.Lerp(-2f, 2f, i), 0.3f);
                        }
                        else
                        {
                            spawnPositions[i] = new Vector2(Mathf.Lerp(-3f, 3f, i - 2), -2f);
                        }
                    }
                    break;
                case 5:
                case 6:
                    for (int i = 0; i < foodCount; i++)
                    {
                        if (i < 3)
                        {
                            // Five or six foods put three on top at -4, 0 and 4. With six, the
                            // bottom row sits at -4.8, 0 and 4.8; with five, at -2.5 and 2.5.
                            spawnPositions[i] = new Vector2(Mathf.Lerp(-4f, 4f, i / 2f), 0.3f);
                        }
                        else if (foodCount % 2 == 0)
                        {
                            spawnPositions[i] = new Vector2(Mathf.Lerp(-4.8f, 4.8f, (i - 3) / 2f), -2f);
                        }
                        else
                        {
                            spawnPositions[i] = new Vector2(Mathf.Lerp(-2.5f, 2.5f, i - 3), -2f);
                        }
                    }
                    break;
                default:
                    for (int i = 0; i < foodCount; i++)
                    {
                        spawnPositions[i] = new Vector2(Mathf.Lerp(-5f, 5f, i / Mathf.Clamp(foodCount - 1f, 1, foodCount)), -1);
                    }
                    break;
            }
            return spawnPositions;
        }

        private void SwapObjectPosition(GameObject a, GameObject b, Action callback)
        {
            Vector3 startA = a.transform.position;
            Vector3 startB = b.transform.position;
            // Over one second, each update lerps from the object's current position toward the
            // other's starting point using its own x and y curves. Because the start moves each
            // frame, the motion compounds. An object lands exactly on the other's start when its
            // curve evaluates to 1.
            LeanTween.value(this.gameObject, 0f, 1f, 1f).setOnUpdate((float val) =>
                {

                    a.transform.position = new Vector3(Mathf.Lerp(a.transform.position.x, startB.x, a.GetComponent<FoodObject>().xMovementCurve.Evaluate(val)),
                                                        Mathf.Lerp(a.transform.position.y, startB.y, a.GetComponent<FoodObject>().yMovementCurve.Evaluate(val)),
                                                        a.transform.position.z);
                    b.transform.position = new Vector3(Mathf.Lerp(b.transform.position.x, startA.x, b.GetComponent<FoodObject>().xMovementCurve.Evaluate(val)),
                                                        Mathf.Lerp(b.transform.position.y, startA.y, b.GetComponent<FoodObject>().yMovementCurve.Evaluate(val)),
                                                        b.transform.position.z);
                }
                ).setOnComplete(callback);
        }


    }
}
