/*
 * Declares the data that MmoManager's handlers read and bind. MmoClientItem is the plain record
 * read from server parameters, and MmoItemViewModel is the bindable per-unit state held in
 * MmoViewModelList. Most view-model properties go through SetProperty, which notifies bindings
 * only when the value changes. Id, NpcId, MmoType, TeamId and Leader are plain fields, and
 * Transform's setter bypasses SetProperty, so changing any of these notifies nothing.
 */
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;

public partial class MmoManager : BaseViewModel<MmoManager> {
    /// <summary>
    /// Observable, so bound views learn of each Add and Remove. Every handler in MmoManager looks
    /// units up here by Id and takes the first match.
    /// </summary>
    public ObservableList<MmoItemViewModel> MmoViewModelList { get; } = new ObservableList<MmoItemViewModel>();

    public MmoItemViewModel HeroVm { get; set; } = new MmoItemViewModel(default(ObjectId));

    /// <summary>
    /// Plain record for one unit as read from event parameters; AddInstanceMmo copies only Id and
    /// Name from it into a view model.
    /// </summary>
    public class MmoClientItem {
        public ObjectId Id { get; set; }

        /// <summary>
        /// 人物类型
        /// </summary>
        public MmoTypeCode MmoType { get; set; }
        /// <summary>
        /// 人物名称
        /// </summary>
        public string Name { get; set; }

        public short ModelTypeId { get; set; }

        public string Title { get; set; }

        public bool IsTeamLeader { get; set; }

        /// <summary>
        /// 正在战斗
        /// </summary>
        public bool IsInBattle { get; set; }
        public byte Star { get; set; }
        public byte Stage { get; set; }

        public MmoClientItem() { }

        /// <summary>
        /// The parameter order is id, type, model, stage, name, title, leader flag, battle flag,
        /// star. This differs from the property order, so positional callers must follow this list.
        /// </summary>
        public MmoClientItem(ObjectId id, MmoTypeCode mmoType, short modelTypeId, byte stage, string name, string title, bool isLeader, bool inBattle, byte star) {
            Id = id;
            MmoType = mmoType;
            ModelTypeId = modelTypeId;
            Name = name;
            Title = title;
            IsTeamLeader = isLeader;
            IsInBattle = inBattle;
            Star = star;
            Stage = stage;
        }
    }


    /// <summary>
    /// One map unit as shown to the player, found by Id. BatchAddMmo sets Leader on followers, and
    /// Mmo_实例_删除 reads it when a leader is removed.
    /// </summary>
    public class MmoItemViewModel : BindableObject {
        public ObjectId Id;
        public int NpcId;
        public MmoTypeCode MmoType;
        /// <summary>
        /// 所属队伍，0代表无队伍
        /// </summary>
        public ObjectId TeamId;
        /// <summary>
        /// 挂靠的主目标
        /// </summary>
        public MmoItemViewModel Leader;

        private string _mmoName;

        public string MmoName {
            get => _mmoName;
            set { SetProperty(ref _mmoName, value); }
        }

        private string _mmoTitle;

        public string MmoTitle {
            get => _mmoTitle;
            set { SetProperty(ref _mmoTitle, value); }
        }

        private Vector3 _position;

        public Vector3 Position {
            get => _position;
            set { SetProperty(ref _position, value); }
        }

        private Transform _transform;

        /// <summary>
        /// Set without SetProperty, so assigning a Transform notifies no binding.
        /// </summary>
        public Transform Transform {
            get => _transform;
            set { _transform = value; }
        }

        private MmoItemViewModel _followUpTarget;

        public MmoItemViewModel FollowUpTarget {
            get => _followUpTarget;
            set { SetProperty(ref _followUpTarget, value); }
        }

        private string _modelName;

        public string ModelName {
            get => _modelName;
            set { SetProperty(ref _modelName, value); }
        }

        private Color _nameColor;

        public Color NameColor {
            get => _nameColor;
            set { SetProperty(ref _nameColor, value); }
        }

        private Color _titleColor;

        public Color TitleColor {
            get => _titleColor;
            set { SetProperty(ref _titleColor, value); }
        }

        private string _sprite;

        public string Sprite {
            get => _sprite;
            set { SetProperty(ref _sprite, value); }
        }

        private byte _star;

        public byte Star {
            get => _star;
            set { SetProperty(ref _star, value); }
        }

        private byte _stage;

        public byte Stage {
            get => _stage;
            set { SetProperty(ref _stage, value); }
        }

        private Vector3 _destination;

        public Vector3 Destination {
            get => _destination;
            set {
                // The field is first moved off the new point, so SetProperty always sees a change and
                // notifies even when the same destination is sent again.
                _destination = value + Vector3.one;
                SetProperty(ref _destination, value);
            }
        }

        private bool _showTitle;

        public bool ShowTitle {
            get => _showTitle;
            set { SetProperty(ref _showTitle, value); }
        }

        private bool _showName;

        public bool ShowName {
            get => _showName;
            set { SetProperty(ref _showName, value); }
        }

        private bool _isLeader;

        public bool IsLeader {
            get => _isLeader;
            set { SetProperty(ref _isLeader, value); }
        }


        private bool _isInBattle;

        public bool IsInBattle {
            get => _isInBattle;
            set { SetProperty(ref _isInBattle, value); }
        }

        private MmoItemViewModel _viewModel;

        /// <summary>
        /// AddInstanceMmo sets this to the entry itself.
        /// </summary>
        public MmoItemViewModel ViewModel {
            get => _viewModel;
            set { SetProperty(ref _viewModel, value); }
        }

        private bool _hideAll;

        public bool HideAll {
            get => _hideAll;
            set { SetProperty(ref _hideAll, value); }
        }

        /// <summary>
        /// Only Id is set here; all other state keeps its default until assigned.
        /// </summary>
        public MmoItemViewModel(ObjectId id) {
            Id = id;
        }

        private ICommand _onReachedTargetCommand;

        public ICommand OnReachedTargetCommand {
            get => _onReachedTargetCommand;
            set { SetProperty(ref _onReachedTargetCommand, value); }
        }
    }

    /// <summary>
    /// Byte-backed, so each value fits in one byte; renumbering a member changes which type that
    /// byte maps to.
    /// </summary>
    public enum MmoTypeCode : byte {
        Character = 0,
        Npc = 1,
        Monster = 2,
        System = 3,
        Animal = 4,
        Mirror = 5,
    }
}
