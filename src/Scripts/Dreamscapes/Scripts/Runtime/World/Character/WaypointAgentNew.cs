/*
 * Moves a character along an A* path by chaining one DOTween move per waypoint. A move can start
 * directly through MoveTo or from a SignalPlayerMovement world position. MoveTo kills any running
 * tween, flips the fairy pivot toward the target, and asks the Seeker for a path, marking the
 * agent as walking right away. When the path arrives, AddMoveTweener moves to waypoint 0, and each
 * tween's completion schedules the next until the last one calls OnTargetReached. Every frame,
 * Update copies the Unity transform position into the IsoTransform, so isometric position follows
 * the tweened position.
 */
using UnityEngine;
using UnityEngine.Events;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using DG.Tweening;
using Pathfinding;
using Zenject;

namespace Fentaza.Dreamscapes.Environment
{
    [RequireComponent(typeof(Seeker))]
    [RequireComponent(typeof(IsoTransform))]
    public class WaypointAgentNew : MonoBehaviour, ICharacterWalk
    {
        /// <summary>
        /// With SetSpeedBased, this value is units per second, not tween duration.
        /// </summary>
        [SerializeField] private float speed = 2.5f;
        
        public UnityEvent OnPlayerStartMoving;
        public UnityEvent OnPlayerStopMoving;
        
        /// <summary>
        /// Set to true as soon as MoveTo runs, before the path is computed, and cleared in
        /// OnTargetReached.
        /// </summary>
        public bool IsMoving { get; private set; }

        SimpleAgentDirection simpleAgentDirection;
        IsoTransform isoTransform;
        Seeker seeker;
        Tweener moveTweener;

        Transform agentTransform;
        
        [Inject] private SignalPlayerMovement signalPlayerMovement;
        [SerializeField]
        private CharacterAnimator characterAnimator;

        [SerializeField]
        private Transform fairyPivot;

        public GameObject Sphere;
        
        public UnityEvent OnWalkBegin
        {
            get { return OnPlayerStartMoving; }
            set { OnPlayerStartMoving = value; }
        }
        
        public UnityEvent OnWalkEnd
        {
            get { return OnPlayerStopMoving; }
            set { OnPlayerStopMoving = value; }
        }
        
        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        } 
        
        public Seeker Seeker
        {
            get
            {
                if (seeker == null)
                {
                    seeker = GetComponent<Seeker>();
                }
                return seeker;
            }
        }
        
        public void MoveTo(Transform target, System.Action<Path> onPathComplete = null)
        {
            MoveTo(target.transform.position, onPathComplete);
        }

        /// <summary>
        /// Killing the current tween stops any chain still in progress, because its later steps are
        /// only scheduled from OnComplete. The caller's callback runs before the internal handler
        /// builds the new tweens.
        /// </summary>
        public void MoveTo(Vector3 targetPos, System.Action<Path> onPathComplete = null)
        {
            if (moveTweener != null)
            {
                moveTweener.Kill();
            }

            SetFairyPivot(targetPos);
            
            // Starts from the agent's current Unity position; the path result arrives
            // asynchronously in the callback.
            Seeker.StartPath(agentTransform.position, targetPos, (p) =>
            {
                if (onPathComplete != null)
                {
                    onPathComplete(p);
                }
                
                OnPathComplete(p);
            });

            IsMoving = true;
            characterAnimator.IsWalking = true;
            OnWalkBegin.Invoke();
        }

        void Awake()
        {
            agentTransform = GetComponent<Transform>();
            simpleAgentDirection = new SimpleAgentDirection();
            isoTransform = GetComponent<IsoTransform>();
            seeker = GetComponent<Seeker>();

            if (characterAnimator == null)
            {
                characterAnimator = GetComponentInChildren<CharacterAnimator>();
            }
        }
        
        /// <summary>
        /// Listens only while enabled, so a disabled agent ignores movement clicks.
        /// </summary>
        void OnEnable()
        {
            signalPlayerMovement.Listen(OnSignalPlayerMovement);
        }

        void OnDisable()
        {
            signalPlayerMovement.Unlisten(OnSignalPlayerMovement);
        }

        void Update()
        {
            isoTransform.Position = Assets.UltimateIsometricToolkit.Scripts.Utils.Isometric.UnityToIsoSpace(agentTransform.position);
        }

        void SetFairyPivot(Vector3 targetPosition)
        {
            // Targets at or to the right of the agent get X scale -1; targets to the left get 1. A
            // zero-duration tween applies the flip immediately.
            if (targetPosition.x >= agentTransform.position.x)
            {
                fairyPivot.DOScaleX(-1, 0f).Play();
            }
            else
            {
                fairyPivot.DOScaleX(1, 0f).Play();
            }
        }
        
        void OnSignalPlayerMovement(Vector3 position)
        {
            MoveTo(position);
        }

        /// <summary>
        /// A failed path logs the error and ends the walk at once, so walking animation and
        /// IsMoving are reset and OnWalkEnd still fires.
        /// </summary>
        void OnPathComplete(Path p)
        {
            if (p.error)
            {
                Debug.Log(p.error);
                OnTargetReached();
                return;
            }

            var count = p.vectorPath.Count;
            AddMoveTweener(p, 0, count);
        }
        
        /// <summary>
        /// Builds the tween for one waypoint and chains the next on completion. With three
        /// waypoints, count is 3: indices 0 and 1 chain on, and index 2 finishes with
        /// OnTargetReached.
        /// </summary>
        void AddMoveTweener(Path p, int waypointIndex, int count)
        {
            var worldPoint = p.vectorPath[waypointIndex];
            
            moveTweener = agentTransform.DOMove(worldPoint, speed)
                                 .SetSpeedBased()
                                 .SetEase(Ease.Linear);
            
            if (waypointIndex < count - 1)
            {
                // A local copy is captured so the lambda increments its own index rather than the
                // parameter.
                int index = waypointIndex;
                
                moveTweener.OnComplete(() =>
                {
                    AddMoveTweener(p, ++index, count);
                });
            }
            else
            {
                moveTweener.OnComplete(OnTargetReached);
            }
            
            // Faces the eight-way direction from the current position to this waypoint each time a
            // segment starts.
            characterAnimator.SetAnimationDirection(simpleAgentDirection.GetEightWayDirection(agentTransform.position, worldPoint));
            
            moveTweener.Play();
        }
        
        /// <summary>
        /// Stops the walk animation and reapplies the direction held by simpleAgentDirection before
        /// raising OnWalkEnd.
        /// </summary>
        void OnTargetReached()
        {
            characterAnimator.IsWalking = false;
            characterAnimator.SetAnimationDirection(simpleAgentDirection.Direction);
            IsMoving = false;
            
            OnWalkEnd.Invoke();
        }
    }
}
