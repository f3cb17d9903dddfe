var RiaWebControls = window.RiaWebControls || {};

// FlexContainer's client half: embeds the movie and relays its JSON.
RiaWebControls.FlexContainer = function (id, properties) {
    this.movieId = properties.name + "_movie";
    flashembed(id + "_object", {
        src: properties.flexSrc,
        width: properties.width,
        height: properties.height,
        menu: String(properties.showFlashMenu),
        id: this.movieId
    }, properties.cfg);
};

// flexCallObject is the movie's ExternalInterface callback.
RiaWebControls.FlexContainer.prototype.setFlexCallObject = function (json) {
    document.getElementById(this.movieId).flexCallObject(json);
};

RiaWebControls.FlexContainer.containerCallObject = function (containerId, json) {
    Gaia.call(containerId, "ContainerCallObject", [json]);
};

RiaWebControls.FlexContainer.browserFinishedLoading = true;
